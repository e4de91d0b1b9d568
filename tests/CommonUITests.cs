using Xunit;

public class CommonUITests
{
    [Fact]
    public void DialogButtonsCloseTheDialogAndRunTheirOwnCallback()
    {
        using (Game game = new Game())
        {
            string ran = string.Empty;
            UI000_Common.Inst.ShowQuesConfirmDialog("Move?", () => ran += "yes", () => ran += "no");
            string shown = game.Run("show UI Root/UI000_Common");
            Assert.Contains("ConfirmDialog/Board/MsgLabel: Move?", shown);
            Assert.DoesNotContain("OKBtn", shown);

            game.Run("call UI000_Common.NoClick");
            Assert.Equal("no", ran);
            Assert.False(UI000_Common.Inst.GetConfirmDialog().activeSelf);

            UI000_Common.Inst.ShowConfirmDialog("Done", () => ran += ",ok");
            game.Run("call UI000_Common.ConfirmClick");
            Assert.Equal("no,ok", ran);
        }
    }

    [Fact]
    public void FadeMaskRunsItsCallbackWhenTheFadeEnds()
    {
        using (Game game = new Game())
        {
            bool done = false;
            UI000_Common.Inst.OpenAlphaMask(0.3f, 0, () => done = true);
            game.Run("wait 0.2");
            Assert.False(done);
            Assert.Contains("UI000_Common/AlphaMask", game.Run("show"));

            game.Run("wait 0.2");
            Assert.True(done);
            Assert.DoesNotContain("AlphaMask", game.Run("show"));
        }
    }

    [Fact]
    public void ClosingALessonsLastStepMarksItDone()
    {
        using (Game game = new Game())
        {
            game.Enter();
            UI030_NewLession lession = UI030_NewLession.Inst;

            lession.Open("1_4");
            game.Run("call UI030_NewLession.Close");
            Assert.Equal("1_4_1", lession.CurrentLession);
            Assert.Contains("Tap an enemy in range", game.Run("show"));

            game.Run("call UI030_NewLession.Close");
            Assert.False(lession.gameObject.activeSelf);
            Assert.Equal("1_4_1", lession.CurrentLession);
            Assert.False(GameMain.saveData.NewTeachIsOvered_1);

            lession.Open("1_5");
            game.Run("call UI030_NewLession.Close");
            Assert.True(GameMain.saveData.NewTeachIsOvered_1);
        }
    }
}
