using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Job 12 in the running game: the logic tutorial (UILogicRookie, guide 1 of xml/data/rookie.xml) opened from Lua
// walks the notice button and the notice board's OK, each tap on its label running the node's Lua and GuideClick().
public class GuideTests
{
    [Fact]
    public void GuideShowsEachNodeRunsItsLuaAndClosesAfterTheLast()
    {
        using (StartRun run = StartRun.InMain())
        {
            run.Send("lua UILogicRookie.OnOpen(1)", "show", "tap helplabel_rookie", "show", "tap helplabel_rookie", "show");
            string log = run.Quit();
            string[] shown = StartRun.Shows(log);
            Assert.Matches("Button_main_notice \"Notice\"\\s+window_rookie\\s+helplabel_rookie\\s+Label_rookie \"Tap Notice to read the news.\"", shown[1]);
            Assert.Contains("text_gonggao \"Welcome.\"", shown[2]);
            Assert.Matches("Button_gonggao_ok \"OK\"\\s+window_rookie\\s+helplabel_rookie\\s+Label_rookie \"Tap OK when you have read it.\"", shown[2]);
            Assert.Contains("Lua: notice read, board hidden", log);
            Assert.DoesNotContain("window_rookie", shown[3]);
            Assert.DoesNotContain("window_gonggao", shown[3]);
        }
    }
}
