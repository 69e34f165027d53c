/*
 * Logs in through the lobby helpers under Boot and opens the settings panel by clicking. It checks
 * that the panel's controls change SoundManager, the two AudioSources, PlayerPrefs and Global. It
 * also checks that those changes show again when the panel reopens or the app restarts. Switch
 * account and quit are checked through the loaded scene, the socket and Host.IsQuit.
 */
using UnityEngine;
using Xunit;

/// The settings panel opened from the lobby: volume sliders and the lobby music, music and sound switches, card face,
/// switch account, quit.
public class SettingsTests
{
    static UISlider Slider(string control)
    {
        // Each volume control keeps its UISlider on a child named Slider.
        return GameObject.Find(control + "/Slider").GetComponent<UISlider>();
    }

    internal static string Sprite(string name)
    {
        // Shared with other test classes to read a button's current sprite name.
        return GameObject.Find(name).GetComponent<UISprite>().spriteName;
    }

    [Fact]
    public void SlidersSetVolumesAndAreRestoredOnReopen()
    {
        using (Boot boot = new Boot())
        {
            // Saved before login, so the panel has a stored value to load when it opens.
            PlayerPrefs.SetFloat("MusicVolume", 0.3f);
            LobbyTests.LogIn(boot);
            LobbyTests.Do("click btnSetting");
            // The third argument sets the precision: the values must agree to 3 decimal places.
            Assert.Equal(0.3f, Slider("MusicControl").value, 3);

            // Setting the value alone, without a click, applies the volume to SoundManager and
            // saves it to PlayerPrefs.
            Slider("MusicControl").value = 0.6f;
            Slider("SoundControl").value = 0.25f;
            Assert.Equal(0.6f, SoundManager.Instance.MusicVolume, 3);
            Assert.Equal(0.25f, SoundManager.Instance.SoundVolume, 3);
            Assert.Equal(0.6f, PlayerPrefs.GetFloat("MusicVolume"), 3);
            Assert.Equal(0.25f, PlayerPrefs.GetFloat("SoundVolume"), 3);

            // Closing and reopening the panel reads the saved values back into the sliders, and
            // the music volume is unchanged.
            LobbyTests.Do("click btn_exit", "click btnSetting");
            Assert.Equal(0.6f, Slider("MusicControl").value, 3);
            Assert.Equal(0.25f, Slider("SoundControl").value, 3);
            Assert.Equal(0.6f, SoundManager.Instance.MusicVolume, 3);
        }
    }

    /// The music (0) or the sound (1): AppManager adds their sources in that order.
    static AudioSource Source(int index)
    {
        return SoundManager.Instance.gameObject.GetComponents<AudioSource>()[index];
    }

    [Fact]
    public void LobbyPlaysItsMusic()
    {
        using (Boot boot = new Boot())
        {
            LobbyTests.LogIn(boot);
            // The lobby music plays on source 0, and the audio log line names its clip.
            Assert.True(Source(0).isPlaying);
            Assert.True(boot.Logged("[audio] play Sound/BgMusic"));
        }
    }

    [Fact]
    public void SwitchesMuteMusicAndSoundAndAreKeptOnNextStart()
    {
        using (Boot boot = new Boot())
        {
            LobbyTests.LogIn(boot);
            // The music switch mutes only source 0, and its sprite becomes sound_off.
            LobbyTests.Do("click btnSetting", "click musicbtnonoff");
            Assert.True(Source(0).mute);
            Assert.False(Source(1).mute);
            Assert.Equal("sound_off", Sprite("musicbtnonoff"));
            // The sound switch turns off and the music switch turns back on, so the two sources
            // swap states.
            LobbyTests.Do("click soundbtnonoff", "click musicbtnonoff");
            Assert.False(Source(0).mute);
            Assert.True(Source(1).mute);

            // the next start: the sound stays off, the music on
            SocketManage.Instance.CloseSoket();
            // Closing the socket and resetting Host restarts the app inside the same Boot, so only
            // what was saved carries over into the second login.
            Host.Reset();
            LobbyTests.LogIn(boot);
            Assert.True(Source(1).mute);
            Assert.False(Source(0).mute);
            LobbyTests.Do("click btnSetting");
            Assert.Equal("sound_off", Sprite("soundbtnonoff"));
            Assert.Equal("sound_on", Sprite("musicbtnonoff"));
        }
    }

    [Fact]
    public void CardFaceButtonsSaveThePattern()
    {
        using (Boot boot = new Boot())
        {
            LobbyTests.LogIn(boot);
            // The LiuYeZi button saves the Salix pattern and sets the global pattern to something
            // other than Normal. The chosen button shows switch_btn_1 and the other shows
            // common_btn_4.
            LobbyTests.Do("click btnSetting", "click btn_LiuYeZiCard");
            Assert.Equal("Salix", PlayerPrefs.GetString("playerCardPatternType"));
            Assert.NotEqual(CardPatternType.Normal, Global.playerCardPatternType);
            Assert.Equal("switch_btn_1", Sprite("btn_LiuYeZiCard"));
            Assert.Equal("common_btn_4", Sprite("btn_CommonCard"));

            LobbyTests.Do("click btn_exit", "click btnSetting");
            Assert.Equal("switch_btn_1", Sprite("btn_LiuYeZiCard"));
            // The common button restores Normal both in PlayerPrefs and in Global, and takes the
            // switch_btn_1 sprite.
            LobbyTests.Do("click btn_CommonCard");
            Assert.Equal("Normal", PlayerPrefs.GetString("playerCardPatternType"));
            Assert.Equal(CardPatternType.Normal, Global.playerCardPatternType);
            Assert.Equal("switch_btn_1", Sprite("btn_CommonCard"));
        }
    }

    [Fact]
    public void SwitchAccountClosesSocketAndStaysOnLoginScreen()
    {
        using (Boot boot = new Boot())
        {
            try
            {
                LobbyTests.LogIn(boot);
                LobbyTests.Do("click btnSetting", "click btn_ExchangeAccount");
                // Waits until the switch is logged, the Login scene is loaded, the login panel is
                // up and the loading panel is gone.
                Assert.True(Boot.Until(() => Host.LoadedScene == "Login" && boot.Logged("切换账号了")
                    && GameObject.Find("UI_LoginPanel") != null && GameObject.Find("UI_LoadingPanel") == null));
                Assert.True(Boot.Until(boot.SocketClosed));
                // After one more second of running, the scene is still Login, the username field
                // is empty and no LoadScene object exists.
                Host.Run(1f, true);
                Assert.Equal("Login", Host.LoadedScene);
                Assert.Equal("", GameObject.Find("UI_iptLoginUsername").GetComponent<UIInput>().value);
                Assert.Null(GameObject.Find("LoadScene"));
                Assert.True(Global.isExchangeAccount);
            }
            finally
            {
                // isExchangeAccount is static, so it is cleared even when an assert fails.
                Global.isExchangeAccount = false;
            }
        }
    }

    [Fact]
    public void ExitGameButtonQuits()
    {
        using (Boot boot = new Boot())
        {
            LobbyTests.LogIn(boot, "test02");
            LobbyTests.Do("click btnSetting");
            // For test02 in the lobby, the panel shows neither of these two buttons.
            Assert.Null(GameObject.Find("btn_DisGame"));
            Assert.Null(GameObject.Find("btn_QunZhuOpe"));
            LobbyTests.Do("click btn_ExitGame");
            Assert.True(Host.IsQuit);
        }
    }
}
