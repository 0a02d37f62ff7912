/*
 * Tabbed settings panel. Start loads username, email, both volumes and the saved resolution from
 * PlayerAccount.pa.pd. UI callbacks write changes straight back to that data and apply them to
 * AudioManager, Screen or the cube skins. Each volume slider and its text field mirror each other,
 * clamped to 0–100 and passed to audio as 0–1. Back sends the player data through
 * CalritixUpdatePlayerData. Logout deletes the local save, resets the data and loads scene 1
 * behind the closing screen.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CanvasSettingsScript : MonoBehaviour
{
    public Text usernameText;
    public InputField emailIF;

    public InputField musicVolumeIF;
    public Slider musicVolumeSlider;

    public InputField effectsVolumeIF;
    public Slider effectsVolumeSlider;

    public Button[] tabs;
    /// <summary>
    /// Starts at 0, matching the highlight Start gives tabs[0].
    /// </summary>
    private int currentTab;
    public GameObject[] bodyTabs;
    public Color normalColor;
    public Color selectedColor;
    private ColorBlock cb;

    public GameObject skinsList;
    public GameObject CanvasCloseScreen;

    public Transform skinsImageTransform;

    public Dropdown resolutionsDropdown;
    public Toggle fullscreenToggle;

    /// <summary>
    /// Stays false while Start fills the dropdown and toggle, so the change callbacks those
    /// assignments trigger do not call Screen.SetResolution. It becomes true once filling is done.
    /// </summary>
    bool canUpdateScreen = false;

    private void Start() {
        cb = tabs[0].colors;
        cb.normalColor = selectedColor;
        tabs[0].colors = cb;

        usernameText.text = PlayerAccount.pa.pd.username;
        emailIF.text = PlayerAccount.pa.pd.email;
        musicVolumeIF.text = PlayerAccount.pa.pd.musicVolume.ToString();
        musicVolumeSlider.value = PlayerAccount.pa.pd.musicVolume;
        effectsVolumeIF.text = PlayerAccount.pa.pd.effectsVolume.ToString();
        effectsVolumeSlider.value = PlayerAccount.pa.pd.effectsVolume;

        // Resolution options exist only on desktop players and editors. Elsewhere the dropdown's
        // whole parent row is destroyed.
        if(Application.platform == RuntimePlatform.WindowsPlayer || 
            Application.platform == RuntimePlatform.OSXPlayer || 
            Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.OSXEditor) {

            // With nothing saved, the current resolution string is stored so the matching option
            // is selected below.
            if (string.IsNullOrEmpty(PlayerAccount.pa.pd.resolution)) {
                PlayerAccount.pa.pd.resolution = Screen.currentResolution.ToString();
            }

            resolutionsDropdown.ClearOptions();
            Resolution[] resolutions = Screen.resolutions;
            canUpdateScreen = false;
            int index = 0;
            foreach (Resolution resolution in resolutions) {
                resolutionsDropdown.options.Add(new Dropdown.OptionData(resolution.ToString()));
                // Options are matched by exact Resolution.ToString() text. If none matches, the
                // dropdown keeps its default selection.
                if (!string.IsNullOrEmpty(PlayerAccount.pa.pd.resolution) && PlayerAccount.pa.pd.resolution.Equals(resolution.ToString())) {
                    resolutionsDropdown.value = index;
                }
                index++;
            }
            fullscreenToggle.isOn = Screen.fullScreen;
            canUpdateScreen = true;
        } else {
            Destroy(resolutionsDropdown.transform.parent.gameObject);
        }
    }

    public void UpdateMusicVolumeInputField(float value) {
        // The slider value is truncated to an int: 57.8 is saved as 57 and sent to audio as 0.57.
        musicVolumeIF.text = ((int)value).ToString();
        PlayerAccount.pa.pd.musicVolume = (int)value;
        AudioManager.am.SetMusicVolume((int)value / 100f);
    }

    public void UpdateMusicVolumeSlider(string text) {
        // TryParse leaves 0 on text it cannot read, so "abc" becomes 0. "150" becomes 100 and "-5"
        // becomes 0, and the clamped number is written back into the field.
        int.TryParse(text, out int value);
        if(value > 100) {
            value = 100;
        } else if (value < 0) {
            value = 0;
        }
        musicVolumeSlider.value = value;
        musicVolumeIF.text = value.ToString();
        PlayerAccount.pa.pd.musicVolume = value;
        AudioManager.am.SetMusicVolume(value/100f);
    }

    public void UpdateEffectsVolumeInputField(float value) {
        effectsVolumeIF.text = ((int)value).ToString();
        PlayerAccount.pa.pd.effectsVolume = (int)value;
        AudioManager.am.SetEffectsVolume((int)value / 100f);
    }

    public void UpdateEffectsVolumeSlider(string text) {
        int.TryParse(text, out int value);
        if (value > 100) {
            value = 100;
        } else if (value < 0) {
            value = 0;
        }
        effectsVolumeSlider.value = value;
        effectsVolumeIF.text = value.ToString();
        PlayerAccount.pa.pd.effectsVolume = value;
        AudioManager.am.SetEffectsVolume(value / 100f);
    }

    public void SelectTab(int t) {
        // In the LevelList scene, tab bodies fade out and in through their fade scripts. Elsewhere
        // they are switched off and on directly.
        if (SceneManager.GetActiveScene().name.Equals("LevelList")) {
            bodyTabs[currentTab].GetComponent<FadeOutScript>().Init();
        }
        else {
            bodyTabs[currentTab].SetActive(false);
        }
        // ColorBlock is a struct, so the copy is changed and assigned back. The old tab is reset
        // before currentTab moves.
        cb = tabs[currentTab].colors;
        cb.normalColor = normalColor;
        tabs[currentTab].colors = cb;
        currentTab = t;
        if (SceneManager.GetActiveScene().name.Equals("LevelList")) {
            bodyTabs[currentTab].GetComponent<FadeInScript>().Init();
        }
        else {
            bodyTabs[currentTab].SetActive(true);
        }
        cb = tabs[currentTab].colors;
        cb.normalColor = selectedColor;
        tabs[currentTab].colors = cb;
    }

    public void ButtonBackClick() {
        // Passes empty JSON together with this panel's GameObject.
        StartCoroutine(PlayerAccount.pa.CalritixUpdatePlayerData("", gameObject));
    }

    public IEnumerator CalritixLogout() {
        // Removes the local save file under persistentDataPath if it exists.
        if (File.Exists(Application.persistentDataPath + "/save.jog")) {
            File.Delete(Application.persistentDataPath + "/save.jog");
        }
        PlayerAccount.pa.pd = new PlayerData();
        LoadLevel(1);
        yield return null;
    }

    public void ButtonLogoutClick() {
        StartCoroutine(CalritixLogout());
    }

    /// <summary>
    /// i is 1-based: button i maps to skin index i - 1. The previous skin's icon is dimmed to about
    /// 31% opacity and the new one is shown fully. Scenes with build index above 2 also re-skin the
    /// cubes in play.
    /// </summary>
    public void ChangeSkin(int i) {
        skinsImageTransform.GetChild(GameManager.gm.indiceSkin).GetChild(0).GetComponent<Unity.VectorGraphics.SVGImage>().color = new Color(1f, 1f, 1f, 0.3137255f);
        skinsImageTransform.GetChild(i - 1).GetChild(0).GetComponent<Unity.VectorGraphics.SVGImage>().color = new Color(1f, 1f, 1f, 1f);
        GameManager.gm.currentSkin = skinsList.GetComponent<SkinsScript>().skins[i - 1];
        GameManager.gm.indiceSkin = i - 1;
        PlayerAccount.pa.pd.currentSkin = i - 1;
        if (SceneManager.GetActiveScene().buildIndex > 2) {
            CubesManager.cm.ChangeSkin();
        }
    }

    public void ResolutionsDropdownChanged(int value) {
        if (canUpdateScreen) {
            PlayerAccount.pa.pd.resolution = resolutionsDropdown.options[value].text;
            // Option text has the form "1920 x 1080 @ 60Hz", so splitting on spaces gives the
            // width in s[0] and the height in s[2].
            string[] s = resolutionsDropdown.options[value].text.Split(' ');
            Screen.SetResolution(int.Parse(s[0]), int.Parse(s[2]), fullscreenToggle.isOn);
        }
    }

    public void FullscreenToggleChanged(bool value) {
        if (canUpdateScreen) {
            fullscreenToggle.isOn = value;
            // Reuses the saved resolution string in the same format and applies it with the new
            // fullscreen flag.
            string[] s = PlayerAccount.pa.pd.resolution.Split(' ');
            Screen.SetResolution(int.Parse(s[0]), int.Parse(s[2]), fullscreenToggle.isOn);
        }
    }

    public void LoadLevel(int level) {
        StartCoroutine(ChangeLevel(level));
    }

    /// <summary>
    /// Turns on the closing screen and waits frame by frame until its script reports isDone, then
    /// loads the scene by build index.
    /// </summary>
    private IEnumerator ChangeLevel(int index) {
        CanvasCloseScreen.SetActive(true);
        CanvasCloseScreenScript ccss = CanvasCloseScreen.GetComponent<CanvasCloseScreenScript>();

        while (!ccss.isDone)
            yield return null;

        SceneManager.LoadScene(index);
    }

    /// <summary>
    /// Each time the panel opens, it brightens the current skin's icon and shows or hides skin
    /// entries from GameManager.gm.enabledSkins. Entries beyond that array keep their state.
    /// </summary>
    public void OnEnable()
    {
        var skins = bodyTabs[1].transform.GetChild(0);
        skinsImageTransform.GetChild(GameManager.gm.indiceSkin).GetChild(0).GetComponent<Unity.VectorGraphics.SVGImage>().color = new Color(1f, 1f, 1f, 1f);
        for (int i = 0; i < GameManager.gm.enabledSkins.Length; i++)
            skins.GetChild(i).gameObject.SetActive(GameManager.gm.enabledSkins[i]);
    }
}
