/*
 * These tests check the share panel. OpenFrame builds the panel from its prefab and opens it with
 * a text, and Answer raises a platform callback through EventManager. The tests check the confirm
 * box that echoes the text and that the three buttons are off while it is up. They also check each
 * callback's message and the extra path taken when AuthFacebookForce is set.
 */
using UnityEngine;
using Xunit;

public class WeiboTests
{
    const string Frame = "WeiboFrame/";

    /// <summary>What a caller does: the share panel from its prefab, then OnOpen with the text.</summary>
    static GameObject OpenFrame(GameRun run, string text)
    {
        run.Boot();
        GameObject obj = Object.Instantiate(Resources.Load("UI Prefabs/Prefabs/Dialogs/Weibo/WeiboFrame")) as GameObject;
        // Instantiate appends "(Clone)" to the name, so the object is renamed to make the Frame
        // paths match.
        obj.name = "WeiboFrame";
        obj.GetComponent<WeiboFrame>().OnOpen(text);
        run.Run(1f);
        return obj;
    }

    static bool Enabled(GameRun run, string button)
    {
        // A button counts as enabled when its collider is on, because that is what makes it accept
        // taps.
        return run.Find(Frame + button).collider.enabled;
    }

    /// <summary>What the share plugin does when the platform answers, then the box it shows is read and closed.</summary>
    static string Answer(GameRun run, WeiboShareCBKind cb)
    {
        EventManager.Instance.Raise(WeiboShareKind.FACEBOOK, cb);
        run.Run(0.5f);
        // Answer returns null when a callback shows no box, so a test can assert that it stayed
        // silent. Otherwise it reads the message and closes the box with button 1.
        if (run.Find("MessageBox") == null)
            return null;
        string text = run.Text("MessageBox/Message");
        run.Click("MessageBox/MessageBoxButton1");
        return text;
    }

    [Fact]
    public void FacebookAsksWithTheTextAndTheButtonsComeBackWhenTheShareEnds()
    {
        using (GameRun run = new GameRun())
        {
            GameObject frame = OpenFrame(run, "I reached level 12!");
            run.Click(Frame + "ButtonFacebook");
            Assert.Equal("I reached level 12!", run.Text("MessageBox/Message"));
            // All three buttons are off while the confirm box is open. Closing the box with button
            // 1 turns them back on.
            Assert.False(Enabled(run, "ButtonFacebook") || Enabled(run, "ButtonSina") || Enabled(run, "CloseButton"));

            run.Click("MessageBox/MessageBoxButton1");
            Assert.True(Enabled(run, "ButtonFacebook") && Enabled(run, "ButtonSina") && Enabled(run, "CloseButton"));
            Assert.Equal("Shared on Facebook.", Answer(run, WeiboShareCBKind.ON_SHARE_SUCESS));
            // Destroy is deferred until the end of the frame, so a short run lets the removal
            // complete before the GameRun is disposed.
            Object.Destroy(frame);
            run.Run(0.1f);
        }
    }

    [Fact]
    public void ASendErrorAuthorizesAndResendsOnceThenShowsTheFailure()
    {
        using (GameRun run = new GameRun())
        {
            GameObject frame = OpenFrame(run, "Join my guild!");
            run.Click(Frame + "ButtonSina");
            // Button 2 on the confirm box dismisses it, with no message afterwards and the button
            // enabled again.
            run.Click("MessageBox/MessageBoxButton2");
            Assert.True(Enabled(run, "ButtonSina"));
            Assert.Null(run.Find("MessageBox"));

            run.Click(Frame + "ButtonFacebook");
            run.Click("MessageBox/MessageBoxButton1");
            // While the flag is set, the first send error shows nothing. The
            // success-with-authorization callback also shows nothing and clears the flag, so the
            // next error shows the failure text.
            Utility.AuthFacebookForce = true;
            Assert.Null(Answer(run, WeiboShareCBKind.ON_SHARE_ERR));
            Assert.Null(Answer(run, WeiboShareCBKind.ON_SHARE_SUCESS_WITH_OAUTH));
            Assert.False(Utility.AuthFacebookForce);
            Assert.Equal("Sending to Facebook failed.", Answer(run, WeiboShareCBKind.ON_SHARE_ERR));
            Assert.Equal("Facebook did not authorize the share.", Answer(run, WeiboShareCBKind.ON_AUTHORIZE_ERR));
            Object.Destroy(frame);
            run.Run(0.1f);
        }
    }
}
