/*
 * A ModelBase subclass that adds no members of its own.
 */
namespace CalbeTia
{
    public class NullModel : ModelBase
    {

    }
}
