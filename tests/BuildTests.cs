using System.IO;
using CalbeTia;
using UnityEngine;
using Xunit;

public class BuildTests
{
    [Fact]
    public void StartReachesTitle()
    {
        TestWorld.Fresh();
        var output = TestWorld.Play("");
        Assert.Contains("-- scene loaded: Title", output);
        Assert.Contains("StartButton", output);
    }
}
