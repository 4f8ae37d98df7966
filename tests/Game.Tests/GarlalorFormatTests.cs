using System.IO;
using SyteTix.GARLALOR;
using Xunit;

public class GarlalorFormatTests
{
    static GARLALORFormat Read(string text)
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, text);
        return new GARLALORFormat(file);
    }

    [Fact]
    public void ValuesGatherUnderTheirTagsWithCommentsAndSpacesDroppedAndTheLastTagKept()
    {
        GARLALORFormat format = Read("#MENU [songs for the menu]\nfirst song.wav\n! a comment line\nsecond.wav ! trailing note\n#GAME list\nlast one.wav");

        Assert.Equal(new[] { "firstsong.wav" }, format["MENU"]); // a value cut by "!" is dropped
        Assert.Equal(new[] { "lastone.wav" }, format["GAME"]);
        Assert.False(format.HasTag("menu"));
        Assert.Throws<GARLALORFormat.FBIFormatKeyNotFoundException>(() => format["NOPE"]);
    }
}
