/*
 * Tests the character face viewer scene through scripted UI steps, and Character.LoadPartsImage
 * directly. Image and Size read the placed CharacterImage object, and Near compares floats within
 * 0.001.
 */
using System.Linq;
using CalbeTia;
using CalbeTia.NovelEngine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CharacterFaceTests
{
    /// <summary>
    /// Gives null when no CharacterImage object exists, as after SizeReset.
    /// </summary>
    static Transform Image() { var o = GameObject.Find("CharacterImage"); return o == null ? null : o.transform; }

    /// <summary>The character image's scale and height.</summary>
    static float[] Size() { return new[] { Image().localScale.x, Image().localPosition.y }; }

    [Fact]
    public void ViewerRedrawsResizesResetsAndGoesBack()
    {
        TestWorld.Installed();
        var o = TestWorld.Play("select CharacterList 2\ntype CharacterParts 1-3-2-1-0\nclick SizeMinus\n", "CharacterFace");
        Assert.Contains("dropdown=0 \"0000\" of " + Character.PartsData.Count, o);
        Assert.Contains("CharacterParts: input=\"2-7-1-0-0\"", o);
        Assert.Contains("Eye: sprite=0002-2-07", o);
        Assert.Contains("Cheek: sprite=0002-4-01", o);
        // One SizeMinus gives scale 0.9 at y -150; two SizePlus presses afterwards end at scale 1
        // and y -180.
        Assert.Equal(new[] { 0.9f, -150f }, Size(), new Near());
        TestWorld.Play("click SizePlus\nclick SizePlus\n", null);
        Assert.Equal(new[] { 1f, -180f }, Size(), new Near());
        TestWorld.Play("click SizeMinus\nclick SizeReset\n", null);
        // After a reset the image object is gone. Choosing a character again brings it back at
        // scale 1.
        Assert.Null(Image());
        TestWorld.Play("click SizePlus\nselect CharacterList 1\n", null);
        Assert.Equal(new[] { 1f, -180f }, Size(), new Near());
        Assert.Contains("scene loaded: ScenarioMain", TestWorld.Play("click BackButton\n", null));
    }

    /// <summary>
    /// Each dash-separated number picks that slot's image, named character-slot-number; 0 or a
    /// missing number leaves the slot inactive. For example, "1-3" fills slots 1 and 2 with images
    /// 01 and 03 and leaves slots 3 to 5 off.
    /// </summary>
    [Theory]
    [InlineData("2-7-1-0-0", "0001-1-02,0001-2-07,0001-3-01,,")]
    [InlineData("1-3", "0001-1-01,0001-2-03,,,")]
    [InlineData("0-0-0-2-1", ",,,0001-4-02,0001-5-01")]
    public void PartsSpecPicksEachSlotImage(string spec, string parts)
    {
        TestWorld.Installed();
        TestWorld.Play("", "CharacterFace");
        var obj = Object.Instantiate(AssetBundleManager.LoadAsset<GameObject>("character_prefab", "chara_0001"));
        Character.LoadPartsImage(obj, Character.LoadImage("0001"), Character.PartsData["0001"], spec);
        Assert.Equal("0001", obj.GetComponent<Image>().sprite.name);
        var slots = Enumerable.Range(0, obj.transform.childCount).Select(i => obj.transform.GetChild(i).gameObject);
        Assert.Equal(parts, string.Join(",", slots.Select(g => g.activeSelf ? g.GetComponent<Image>().sprite.name : "")));
    }

    class Near : System.Collections.Generic.IEqualityComparer<float>
    {
        public bool Equals(float a, float b) { return Mathf.Abs(a - b) < 0.001f; }
        /// <summary>
        /// Returns one constant so that values within the tolerance never differ by hash, and
        /// Equals alone decides.
        /// </summary>
        public int GetHashCode(float a) { return 0; }
    }
}
