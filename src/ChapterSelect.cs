/*
 * Holds the chapter-select screen's text IDs, each formed by appending a number to a shared
 * prefix.
 */
using CalbeTia;
using CalbeTia.NovelEngine.Data;
using CalbeTia.Text;
using UnityEngine;
using UnityEngine.UI;


public class ChapterSelect{
    private const string UI = "0018-";

    public const string ID_NOWATCH = UI + "0001";
    public const string ID_CONFIRM_MSG = UI + "0003";
    public const string ID_CONDITION_MSG = UI + "0004";
}
