/*
 * Picks the home screen's character data, name and line for the current time of day. Each public
 * method loads the master tables it needs into static dictionaries on first use. It then builds a
 * key from the character ID and a three-hour time slot and looks up a row. When that row is
 * missing, it returns a fixed default or the key itself.
 */
using System;
using System.Collections.Generic;
using CalbeTia;
using CalbeTia.Text;
using CalbeTia.NovelEngine.Data;
using CalbeTia.NovelEngine;
using UnityEngine;

public class HomeModel : CalbeTia.ModelBase
{
    protected static Dictionary<string, string[]> characterMasterData;
    protected static Dictionary<string, string[]> nameMasterData;
    protected static Dictionary<string, string[]> textMasterData;

    /// <summary>
    /// Maps the last hour of each three-hour slot to its slot number, from 1 for hours 0 to 2 up to
    /// 8 for hours 21 to 23.
    /// </summary>
    private static Dictionary<int, int> hourTextIds = new Dictionary<int, int>() {
        { 2,  1 },
        { 5,  2 },
        { 8,  3 },
        { 11, 4 },
        { 14, 5 },
        { 17, 6 },
        { 20, 7 },
        { 23, 8 },
    };

    public HomeModel()
    {
    }

    private static void CharacterLoadData()
    {
        if (characterMasterData == null)
        {
            characterMasterData = CalbeTia.Text.Loader.IndexedTab("data", "home_character", 0);
        }
    }

    private static void NameLoadData()
    {
        if (nameMasterData == null)
        {
            nameMasterData = CalbeTia.Text.Loader.IndexedTab("data", "name", 0);
        }
    }

    private static void TextLoadData()
    {
        if (textMasterData == null)
        {
            textMasterData = CalbeTia.Text.Loader.IndexedTab("data", "message", 0);
        }
    }

    private static string getTextId(int charId)
    {
        int hourId = getHourId();
        // Both parts are zero-padded to four digits, so character 3 in slot 4 gives "0003-0004".
        return string.Format("{0:D4}-{1:D4}", charId, hourId);
    }

    private static int getHourId()
    {
        int hourId = 0;
        DateTime now = CalbeTia.Application.DateTime;
        foreach (KeyValuePair<int, int> hourTextId in hourTextIds)
        {
            // With entries visited in the listed order, the first slot whose end hour is at or
            // after the current hour wins, so 9 o'clock gives slot 4.
            if (now.Hour <= hourTextId.Key)
            {
                hourId = hourTextId.Value;
                break;
            }
        }
        return hourId;
    }

    public static string[] GetCharacterData(int charId)
    {
        CharacterLoadData();

        string textId = getTextId(charId);

        CalbeTia.DebugUtil.Log("textId=" + textId, string.Empty);

        if (!characterMasterData.ContainsKey(textId))
        {
            CalbeTia.DebugUtil.Log(string.Format("not found home_characterdata. textId={0}", textId), string.Empty);
            // Returned when no row exists for the key, so callers still get a two-column row.
            string[] def = { "0001", "2-7-1-0-0" };
            return def;
        }
        return characterMasterData[textId];
    }

    public static string GetNameText(int charId, SystemLanguage lang)
    {
        NameLoadData();
        TextLoadData();

        string textId = getTextId(charId);

        if (!textMasterData.ContainsKey(textId))
        {
            CalbeTia.DebugUtil.Log(string.Format("not found home_textId. textId={0},lang={1}", textId, lang), string.Empty);
            return textId;
        }
        // Column 1 of the message row is the key into the name table.
        string keyNameId = textMasterData[textId][1];

        int langIndex = CalbeTia.Localization.LangToIndex(lang);
        // Name columns start at 0 for language index 1; an index past the row's length falls back
        // to index 1, the first column.
        if (nameMasterData[keyNameId].Length < langIndex)
        {
            CalbeTia.DebugUtil.Log(string.Format("unsupported language. textId={0},lang={1}", textId, lang), string.Empty);
            langIndex = 1;
        }
        return nameMasterData[keyNameId][langIndex - 1];
    }

    public static string GetMessageText(int charId, SystemLanguage lang)
    {
        TextLoadData();

        string textId = getTextId(charId);

        if (!textMasterData.ContainsKey(textId))
        {
            CalbeTia.DebugUtil.Log(string.Format("not found home_textId. textId={0},lang={1}", textId, lang), string.Empty);
            return textId;
        }
        int langIndex = CalbeTia.Localization.LangToIndex(lang);
        // Message text starts at column 2 for language index 1, after columns 0 and 1, so index 2
        // reads column 3; a row too short for the index falls back to column 2.
        if (textMasterData[textId].Length < langIndex + 2)
        {
            CalbeTia.DebugUtil.Log(string.Format("unsupported language. textId={0},lang={1}", textId, lang), string.Empty);
            langIndex = 1;
        }
        return textMasterData[textId][langIndex + 1];
    }
}
