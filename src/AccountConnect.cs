/*
 * Holds the text IDs for the account-linking screen, each built by appending a four-digit number
 * to one shared prefix, so "0019-" plus "0002" gives the unlink label's ID.
 */
using CalbeTia;
using CalbeTia.NovelEngine.Data;
using CalbeTia.Text;
using UnityEngine;
using UnityEngine.UI;


public class AccountConnect{
    private const string UI = "0019-";

    public const string ID_CAUTION = UI + "0001";
    public const string ID_UNLINK_SNS = UI + "0002";
    public const string ID_DATAOVER_COMPLETE = UI + "0003";
    public const string ID_NODATA = UI + "0004";
    public const string ID_AUTH_FAILED = UI + "0005";
    public const string ID_SYNC_FAILED = UI + "0006";
    public const string ID_COLLABO_SUCCESS = UI + "0007";
}
