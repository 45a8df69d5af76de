using UnityEngine;
using Xunit;

public class PanelsTests
{
    /// <summary>What a caller does: an instance of the panel's prefab, with the component to call.</summary>
    static T Open<T>(GameRun run, string prefab) where T : Component
    {
        run.Boot();
        GameObject obj = Object.Instantiate(Resources.Load(prefab)) as GameObject;
        obj.name = prefab.Substring(prefab.LastIndexOf('/') + 1);
        return obj.GetComponent<T>();
    }

    static NvFormingProxy.FormingCharacter Chara(int lv, int exp, int pts, int rank = 2)
    {
        NvFormingProxy.FormingCharacter c = new NvFormingProxy.FormingCharacter();
        c.name = "Hayate";
        c.protraitName = "head_200001";
        c.school = 1;
        c.rank = rank;
        c.characterLv = lv;
        c.exp = exp;
        c.max_exp = 100;
        c.pts = pts;
        c.max_pts = 50;
        c.single_max_pts = 20;
        c.starNum = 2;
        c.star_exp = 10;
        c.star_exp_max = 100;
        return c;
    }

    [Fact]
    public void LineageSuccessAnimatesTheBarsAndAttributesThenCloses()
    {
        using (GameRun run = new GameRun())
        {
            NvUILineageSuccess panel = Open<NvUILineageSuccess>(run, "UI Prefabs/Prefabs/Dialogs/Lineage/LineageSuccess");
            NvFormingProxy.FormingCharacter to = Chara(13, 30, 50);
            to.o_str = 10; to.t_str = 20; to.o_wiz = 5; to.t_wiz = 8; to.o_dex = 3; to.t_dex = 4;
            panel.Play(Chara(12, 80, 40), to);
            run.Run(5f);
            const string R = "LineageSuccess/";
            Assert.Equal("[00ff00]13", run.Text(R + "mLblLevelTo"));
            Assert.Equal("[00ff00]50", run.Text(R + "mLblPtsTo"));
            Assert.Equal("[000000] (full)", run.Text(R + "mPBPts/mLabel"));
            Assert.Equal(30f, panel.mPBExp.Value);
            Assert.Equal("20/20", run.Text(R + "STR/mLblPts"));
            Assert.True(run.Find(R + "STR/mStaticLblPtsFull") != null);
            Assert.Equal("8/20", run.Text(R + "WIZ/mLblPts"));
            Assert.Null(run.Find(R + "WIZ/mStaticLblPtsFull"));
            Assert.Equal("4/20", run.Text(R + "DEX/mLblPts"));

            NvTutorialManager.getInstance().CurrentTutorial = new GameObject("Tutorial").AddComponent<NvTutorial>();
            NvTutorialManager.getInstance().CurrentTutorial.mMsgShown = true;
            run.Click(R + "CloseButton");
            Assert.Null(run.Find("LineageSuccess"));
            Assert.False(NvTutorialManager.getInstance().CurrentTutorial.mMsgShown);
        }
    }
}
