using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules of what the screens, the overlay and the music do as a run starts, of the UI's slides and
/// presses, and of the shoe spaces.
/// </summary>
public class RulesScreensTest
{
    [Fact]
    public void RunStartRestoresTheMissionsFadesTheMusicInAndTurnsTheOverlay() => Sandbox.Run(RunStart);

    static void RunStart()
    {
        Kit.Boot();
        var missions = UiManager.i.ingameUI.missions;
        var rest = missions.localPosition;
        var music = SoundManager.i.gameMusicSource;
        // Once the menu music's fades are over, the first run restarts the shoe's soundtrack.
        Play.Wait(1);
        Kit.Touch(0, 0, 2);
        // The soundtrack starts from silence and fades in.
        float start = music.volume;
        Play.Wait(2);
        // The missions panel drops back to where it rests.
        Assert.Equal((true, 1f, rest), (start < .2f, music.volume, missions.localPosition));
        // The obstacles' overlay turns with the time at rotateSpeed, sped up by a hit.
        Kit.Burn(.1f);
        var overlay = ObstacleMaterialManager.i;
        Assert.Equal(Time.realtimeSinceStartup * overlay.rotateSpeed, overlay.overlayMaterial.GetFloat("_Angle"), 3);
    }

    [Fact]
    public void SlidesStartWhereTheyEndAndPressesKeepOneTween() => Sandbox.Run(Slides);

    static void Slides()
    {
        Kit.Boot();
        // The title slides in from one screen width left of where it rests, where it slides out to.
        var title = GameObject.Find("Title").transform;
        var slide = title.GetComponent<GlitchUIElementInOut>();
        title.localPosition = title.localPosition.withX(200);
        slide.ShowFromLeft(0);
        float from = title.localPosition.x;
        Play.Wait(.5f);
        float at = title.localPosition.x;
        slide.HideToLeft(0);
        Play.Wait(.5f);
        Assert.Equal((200 - 1920f, 200f, 200 - 1920f), (from, at, title.localPosition.x));
        // A quick tap on the play button: going up stops the press's move and height; its colour fades on.
        var button = UiManager.i.giftMenu.playButton;
        var tweens = Kit.Tweens();
        var before = tweens.Cast<object>().ToList();
        button.DoAnimateDown();
        var down = tweens.Cast<object>().Except(before).ToList();
        button.DoAnimateUp();
        Play.Frames(1);
        Assert.Equal((3, 1), (down.Count, down.Count(tweens.Contains)));
    }

    [Fact]
    public void ShoeSpacesTwirlTheReskinnedPairAndKeepOneWait() => Sandbox.Run(Spaces);

    static void Spaces()
    {
        Kit.Boot();
        // A skin bought for a pair not selected twirls that pair.
        var shoes = Object.FindObjectsOfType<ShopShoe>();
        ShopShoe loafer = shoes.First(s => s.avatar.dataName == "Loafer"), selected = shoes.First(s => s.avatar.dataName == "Sneaker");
        Play.Wait(2);
        ShopSpaceManager.i.ApplySkinSpecific(loafer.avatar, loafer.avatar.skins[1]);
        var twirl = loafer.animator.GetCurrentAnimatorStateInfo(0);
        var other = selected.animator.GetCurrentAnimatorStateInfo(0);
        Assert.True(twirl.IsName("Twirl") && twirl.normalizedTime < .1f && !(other.IsName("Twirl") && other.normalizedTime < .1f));
        // The preview twirls again and again; each restart (as for a GIF) leaves one wait for the twirl's end.
        var preview = ShoePreviewSpaceManager.i;
        preview.gameObject.SetActive(true);
        preview.SetScene(loafer.avatar.skins[1]);
        for (int i = 0; i < 2; i++)
        {
            Play.Wait(1.5f);
            preview.ResetAnimation();
        }
        Play.Frames(2);
        Assert.Equal(1, Kit.Coroutines(preview));
    }
}
