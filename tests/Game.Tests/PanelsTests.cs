/*
 * Opens single UI panels straight from their prefabs after a boot, fills them through their public
 * calls with hand-built characters, and checks the labels, sprites and bars the panels set. Open
 * instantiates the prefab and renames the instance after the prefab's last path segment, so
 * children can be found by paths such as "LineageSuccess/...". Chara and Pet build
 * FormingCharacter values with fixed stats. Panels that animate get game time through Run before
 * their results are read; the others are read right after the call.
 */
using UnityEngine;
using Xunit;

public class PanelsTests
{
    /// <summary>What a caller does: an instance of the panel's prefab, with the component to call.</summary>
    static T Open<T>(GameRun run, string prefab) where T : Component
    {
        // Boot first, so the panel is created inside a running game with the main menu loaded.
        run.Boot();
        GameObject obj = Object.Instantiate(Resources.Load(prefab)) as GameObject;
        // Instantiate adds a "(Clone)" suffix to the name; renaming, for example to
        // "LineageSuccess" from its path, lets lookups start from the prefab's own name.
        obj.name = prefab.Substring(prefab.LastIndexOf('/') + 1);
        return obj.GetComponent<T>();
    }

    static NvFormingProxy.FormingCharacter Chara(int lv, int exp, int pts, int rank = 2)
    {
        // The caps are the same in every panel test: max_exp 100, max_pts 50 and 20 per attribute,
        // plus two stars with 10 of 100 star exp. Only level, exp, points and rank vary.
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
            // Going from level 12 to 13 and from 40 to 50 points: after 5 seconds of animation the
            // labels hold the new values in green, 50 of max_pts 50 reads as full, and the exp bar
            // sits at the new 30.
            panel.Play(Chara(12, 80, 40), to);
            run.Run(5f);
            const string R = "LineageSuccess/";
            Assert.Equal("[00ff00]13", run.Text(R + "mLblLevelTo"));
            Assert.Equal("[00ff00]50", run.Text(R + "mLblPtsTo"));
            Assert.Equal("[000000] (full)", run.Text(R + "mPBPts/mLabel"));
            Assert.Equal(30f, panel.mPBExp.Value);
            // Each attribute shows its t_ value over single_max_pts 20; STR reaches 20 and so gets
            // the full marker, while WIZ at 8 does not.
            Assert.Equal("20/20", run.Text(R + "STR/mLblPts"));
            Assert.True(run.Find(R + "STR/mStaticLblPtsFull") != null);
            Assert.Equal("8/20", run.Text(R + "WIZ/mLblPts"));
            Assert.Null(run.Find(R + "WIZ/mStaticLblPtsFull"));
            Assert.Equal("4/20", run.Text(R + "DEX/mLblPts"));

            // A tutorial with its message shown is put in place, so closing can be seen to reset
            // mMsgShown as well as destroy the panel.
            NvTutorialManager.getInstance().CurrentTutorial = new GameObject("Tutorial").AddComponent<NvTutorial>();
            NvTutorialManager.getInstance().CurrentTutorial.mMsgShown = true;
            run.Click(R + "CloseButton");
            Assert.Null(run.Find("LineageSuccess"));
            Assert.False(NvTutorialManager.getInstance().CurrentTutorial.mMsgShown);
        }
    }

    [Fact]
    public void LineageDescShowsTheCharacterWithTheFullHintAndStars()
    {
        using (GameRun run = new GameRun())
        {
            NvUILineageDesc panel = Open<NvUILineageDesc>(run, "UI Prefabs/Prefabs/Dialogs/Lineage/LineageDesc");
            // With the second argument true and pts at 50 of 50, the seal power line carries the
            // full hint. Rank 2 gives the blue name and Upper, school 1 gives Crow, and starNum 2
            // shows Star2 but not Star3.
            panel.SetDesc(Chara(12, 80, 50), true);
            const string R = "LineageDesc/";
            Assert.Equal("[0096ff]Hayate", run.Text(R + "mLabelName"));
            Assert.Equal("[ffffff]Upper", run.Text(R + "mLabelQuality"));
            Assert.Equal("[ffffff]Crow", run.Text(R + "mLabelSchool"));
            Assert.Equal("Lv. [ffffff]12", run.Text(R + "mLabelLevel"));
            Assert.Equal("Seal power [ffffff]50/50 (full: advance to raise it)", run.Text(R + "mLabelSealPower"));
            Assert.True(run.Find(R + "m_StartGroup/Star2") != null);
            Assert.Null(run.Find(R + "m_StartGroup/Star3"));
            Assert.Equal("10/100", run.Text(R + "m_StartGroup/mStarExp"));
        }
    }

    static NvFormingProxy.FormingCharacter Pet()
    {
        // Rank 1, school 4, exp 100 of 100 and 0 points; of the attributes, only str and dex are
        // set.
        NvFormingProxy.FormingCharacter pet = Chara(5, 100, 0, 1);
        pet.charaType = 1;
        pet.school = 4;
        pet.str = 12;
        pet.dex = 7;
        return pet;
    }

    [Fact]
    public void PetDescShowsThePetPastAMissingLabelAndANullPetBlanksIt()
    {
        using (GameRun run = new GameRun())
        {
            NvUIPetDesc panel = Open<NvUIPetDesc>(run, "UI Prefabs/Prefabs/Dialogs/Pet/PetDesc");
            panel.SetDesc(Pet());
            const string R = "PetDesc/";
            Assert.Equal("[00ff00]Hayate", run.Text(R + "mLabelName"));
            Assert.Equal("[ffffff]Fox", run.Text(R + "mLabelType"));
            // For a pet the seal power line shows exp over max_exp, 100/100, not points, which are
            // 0.
            Assert.Equal("[ffffff]Seal power 100/100 (full)", run.Text(R + "mLabelSealPower"));
            Assert.Equal("[ffffff]STR 12", run.Text(R + "Attr1"));
            Assert.Equal("[ffffff]DEX 7", run.Text(R + "Attr5"));

            panel.SetDesc(null);
            // A null pet blanks the labels rather than throwing.
            Assert.Equal("", run.Text(R + "mLabelName") + run.Text(R + "mLabelSealPower") + run.Text(R + "Attr1"));

            // Removing one attribute label checks that SetDesc skips a missing label and still
            // fills the ones after it.
            panel.mLabelAttr[1] = null;
            panel.SetDesc(Pet());
            Assert.Equal("[ffffff]DEX 7", run.Text(R + "Attr5"));
        }
    }

    [Fact]
    public void PetAdvanceSuccessShowsTheNewPetPastAMissingLabelThenCloses()
    {
        using (GameRun run = new GameRun())
        {
            NvUIPetAdvanceSuccess panel = Open<NvUIPetAdvanceSuccess>(run, "UI Prefabs/Prefabs/Dialogs/Pet/PetAdvanceSuccess");
            panel.Play(Pet());
            run.Run(0.1f);
            const string R = "PetAdvanceSuccess/";
            // School 4 picks the fox frame and rank 1 the middle rank sprite; an unset attribute
            // shows as 0, as WIZ does.
            Assert.Equal("head_200001", run.Find(R + "mImgProtraitTo").GetComponent<UISprite>().spriteName);
            Assert.Equal("fox", run.Find(R + "mImgProtraitFrameTo").GetComponent<UISprite>().spriteName);
            Assert.Equal("middle", run.Find(R + "mImgProtraitRankTo").GetComponent<UISprite>().spriteName);
            Assert.Equal("STR 12", run.Text(R + "Attr1"));
            Assert.Equal("WIZ 0", run.Text(R + "Attr2"));
            // The second Play runs with no game time and with a label missing, and must still set
            // Attr5 at once.
            panel.mLabelAttr[1] = null;
            NvFormingProxy.FormingCharacter pet = Pet();
            pet.dex = 9;
            panel.Play(pet);
            Assert.Equal("DEX 9", run.Text(R + "Attr5"));
            run.Click(R + "CloseButton");
            Assert.Null(run.Find("PetAdvanceSuccess"));
        }
    }

    [Fact]
    public void LotteryOpensTheDoorsFourTimesThenCongratulatesAGoodDraw()
    {
        using (GameRun run = new GameRun())
        {
            NvUILottery lottery = Open<NvUILottery>(run, "UI Prefabs/GachaDoor/Lottery");
            NvFormingProxy.FormingCharacter chara = Chara(1, 0, 0, 3);
            int[] events = new int[2];
            lottery.eventOnStart += (s, c) => events[0]++;
            lottery.eventOnEnd += (s, c) => events[1]++;
            // Rank 3 counts as a good draw: the start event fires at once, the doors run for more
            // than 3 seconds before the congratulation appears, and the end event waits for the
            // tap that closes it.
            lottery.Play(chara);
            Assert.Equal("LeftDoor", run.Find("Lottery/mLotteryLeftDoor").GetComponent<UISprite>().spriteName);
            run.Run(3f);
            Assert.Null(run.Find("Congratulation"));
            run.Run(2f);
            Assert.Equal("E_DI", run.Find("Congratulation/mTitle").GetComponent<UISprite>().spriteName);
            Assert.Equal(new[] { 1, 0 }, events);
            run.Click("Congratulation");
            Assert.Null(run.Find("Congratulation"));
            Assert.Equal(new[] { 1, 1 }, events);
        }
    }

    [Fact]
    public void LotteryEndsALowDrawAtOnceAndCongratulatesAContinuousOne()
    {
        using (GameRun run = new GameRun())
        {
            NvUILottery lottery = Open<NvUILottery>(run, "UI Prefabs/GachaDoor/Lottery");
            int ends = 0;
            lottery.eventOnEnd += (s, c) => ends++;
            // Rank 0 ends on its own within 6 seconds, firing the end event with no
            // congratulation.
            lottery.Play(Chara(1, 0, 0, 0));
            run.Run(6f);
            Assert.Equal(1, ends);
            Assert.Null(run.Find("Congratulation"));

            // A null character with 1 and true takes the continuous path: a different door sprite,
            // the gold background, and a congratulation even without a character.
            lottery.Play(null, 1, true);
            Assert.Equal("RightDoor1", run.Find("Lottery/mLotteryRightDoor").GetComponent<UISprite>().spriteName);
            Assert.Equal("UI Prefabs/GachaDoor/bg_gold", lottery.mBackground.TextureResName);
            run.Run(6f);
            Assert.Equal("E_JITI", run.Find("Congratulation/mTitle").GetComponent<UISprite>().spriteName);
            // ShowCover(true) tints the shadow grey.
            lottery.ShowCover(true);
            Assert.Equal(Color.gray, run.Find("Lottery/mNinjaShadow").GetComponent<UISprite>().color);
        }
    }

    [Fact]
    public void PetCardShowsTheAttributesLevelNameRankAndSchoolFrames()
    {
        using (GameRun run = new GameRun())
        {
            NvCardPetProtrait card = Open<NvCardPetProtrait>(run, "UI Prefabs/Prefabs/Card/CardPetProtrait");
            NvPlayerData.NvPetAttrData pet = new NvPlayerData.NvPetAttrData();
            pet.charaName = "Kuro";
            pet.rank = 4;
            pet.school = 6;
            pet.pet_lv = 9;
            pet.exp = 30;
            pet.max_exp = 60;
            pet.wiz = 15;
            pet.res = 4;
            // The card lists only non-zero attributes, so wiz 15 and res 4 fill the two slots in
            // that order. Rank 4 gives the orange name and the sky rank sprite, school 6 gives the
            // bear frames, and the bar shows exp 30.
            card.SetAttr(NvPlayerManager.getInstance().CurrentPlayer, pet, null);
            const string R = "CardPetProtrait/";
            Assert.Equal("attr_wiz 15 attr_res 4", run.Sprite(R + "mStaticAttr0") + " " + run.Text(R + "mAttr1") + " " + run.Sprite(R + "mStaticAttr1") + " " + run.Text(R + "mAttr2"));
            Assert.Equal("9", run.Text(R + "mAvatarLV"));
            Assert.Equal("[ff8000]Kuro", run.Text(R + "mAvatarName"));
            Assert.Equal("sky", run.Sprite(R + "mAvatarRank"));
            Assert.Equal("bear_big_top bear_big_bottom", run.Sprite(R + "mFrames0") + " " + run.Sprite(R + "mFrames3"));
            Assert.Equal(30f, card.mPtsBar.Value);

            NvFormingProxy.FormingCharacter one = Pet();
            one.dex = 0;
            // With dex set to 0, only str is left; a lone attribute sits in the second slot with
            // the first hidden. School 4 switches the frames to fox.
            card.SetAttr(one);
            Assert.Null(run.Find(R + "mStaticAttr0"));
            Assert.Equal("attr_str 12", run.Sprite(R + "mStaticAttr1") + " " + run.Text(R + "mAttr2"));
            Assert.Equal("fox_big_left", run.Sprite(R + "mFrames1"));

            // With both str and dex set, both slots fill again and mAttr1Bg is shown.
            card.SetAttr(Pet());
            Assert.Equal("attr_str 12 attr_dex 7", run.Sprite(R + "mStaticAttr0") + " " + run.Text(R + "mAttr1") + " " + run.Sprite(R + "mStaticAttr1") + " " + run.Text(R + "mAttr2"));
            Assert.NotNull(run.Find(R + "mAttr1Bg"));
        }
    }

    [Fact]
    public void AnimationStoreGivesTheCachedObjectElseTheResource()
    {
        using (GameRun run = new GameRun())
        {
            GameObject cached = new GameObject("door");
            // An object added under a resource path comes back as the same object; after ClearAll,
            // the same path falls back to loading the prefab, here the lottery.
            NvAnimationStore.Inst.AddAnimation("UI Prefabs/GachaDoor/Lottery", cached);
            Assert.Same(cached, NvAnimationStore.Inst.LoadAnimationObj("UI Prefabs/GachaDoor/Lottery"));
            NvAnimationStore.Inst.ClearAll();
            Assert.NotNull(NvAnimationStore.Inst.LoadAnimationObj("UI Prefabs/GachaDoor/Lottery").GetComponent<NvUILottery>());
        }
    }

    [Fact]
    public void ImgNumberPacksTheDigitsLeftOrRight()
    {
        using (GameRun run = new GameRun())
        {
            GameObject obj = new GameObject("Rank");
            // Seven digit images built by hand; the assertions expect each shown image's sprite
            // name to be its digit, so Digits reads them back as text.
            NvImgNumber number = obj.AddComponent<NvImgNumber>();
            number.mImgNumber = new System.Collections.Generic.List<NvUIImage>();
            for (int i = 0; i < 7; i++)
            {
                GameObject digit = new GameObject("D" + i);
                digit.transform.parent = obj.transform;
                digit.AddComponent<UISprite>();
                number.mImgNumber.Add(digit.AddComponent<NvUIImage>());
            }
            // A left pivot packs 4025 into the first four images and hides the other three; a
            // right pivot puts 70 into the last two.
            number.mNumber = 4025;
            Assert.Equal("4025---", Digits(number));
            number.pivot = NvImgNumber.ANCHOR.Right;
            number.mNumber = 70;
            Assert.Equal("-----70", Digits(number));
        }
    }

    static string Digits(NvImgNumber number)
    {
        // Hidden images read as "-", so the string shows where the digits landed.
        string s = "";
        foreach (NvUIImage img in number.mImgNumber)
            s += img.gameObject.active ? img.spriteName : "-";
        return s;
    }
}
