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

        // A tag line may hold the name alone; a value equal to the last line does not close its tag
        format = Read("#MENU\nlast.wav\nb.wav\n#GAME\nlast.wav");
        Assert.Equal(new[] { "last.wav", "b.wav" }, format["MENU"]);
        Assert.Equal(new[] { "last.wav" }, format["GAME"]);
        // The last tag is kept when a comment, a blank or a tag-only line ends the file
        Assert.Equal(new[] { "a.wav" }, Read("#GAME\na.wav\n! end\n\n")["GAME"]);
        Assert.Empty(Read("#GAME\na.wav\n#END")["END"]);
    }
}
