/*
 * Holds the scenario log's line count in one static field shared by all instances.
 */
using CalbeTia;

public class ScenarioLogModel : CalbeTia.ModelBase
{
    /// <summary>
    /// ログ行数
    /// </summary>
    public static int line;

    public ScenarioLogModel()
    {

    }
}
