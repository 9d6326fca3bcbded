/*
 * Runs the editor's theme window. It picks the theme capsule at a tile, lists built-in and custom
 * themes as a grid of buttons, and assigns the chosen ID. Built-in themes use IDs 0 and up; custom
 * themes use negative IDs, with -1 for the first. A custom theme is built from eight image byte
 * arrays gathered in TempRes and decoded with Texture2D.LoadImage into a Theme plus textures in
 * GlobalValues' TexturePool. customThemes, TempRes and Buttons are static, so every instance
 * shares them. SetTheme fills TempRes with the eight empty slots that Refresh and closeEdit index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EditorThemeSettings : MonoBehaviour
{
    public Editor1 editorCore;
    public LevelDesignEditor designEditor;
    public Image themeIndicator;

    public GameObject effectWindow;
    public GameObject deleteButton;
    public GameObject themeWindow;
    public ThemeOptions[] themes;

    public GameObject CustomThemeButton;
    public GameObject EditWindow;

    public Image[] Images;
    public Sprite Sprites;
    public GameObject Base;

    /// <summary>
    /// Tile of the theme capsule being edited; EditTheme with -1 opens the window with the delete
    /// button hidden.
    /// </summary>
    int editingCapsule = -1;
    [Header("GrayScaleSettings")]
    private float color, saturation;
    float intensity = 1;

    public static List<Theme> customThemes = new List<Theme>();

    public static List<byte[]> TempRes = new List<byte[]>();

    public static List<GameObject> Buttons = new List<GameObject>();

    public static Theme Temp;
    [System.Serializable]
    public class ThemeOptions
    {
        public string name;
        public Sprite indicator;
    }

    private bool useGrayScale;

    public List<List<byte[]>> Textures;
    public RectTransform Content;
    public void SetCustomTheme(List<Theme> loadedThemes)
    {
        customThemes = loadedThemes;
    }

    public void EditTheme(int y)
    {
        effectWindow.SetActive(true);
        deleteButton.SetActive(y == -1 ? false : true);
        editingCapsule = y;
        for (int i = 0; i < editorCore.themes.Length; i++)
        {
            if (editorCore.themes[i].Tile == editingCapsule)
            {
                // Negative IDs are custom themes: ID -1 maps to customThemes[0], and texture 6 of
                // that theme serves as the indicator.
                if (editorCore.themes[i].ThemeID < 0)
                    themeIndicator.sprite = getSprite(-editorCore.themes[i].ThemeID - 1, 6);
                else
                    themeIndicator.sprite = themes[editorCore.themes[i].ThemeID].indicator;
                designEditor.UpdateTheme(editorCore.themes[i].ThemeID, i);
            }
        }
    }
    public void setEditWindow()
    {
        EditWindow.SetActive(true);
    }

     
    public void closeEdit()
    {
        EditWindow.SetActive(false);
        themeWindow.SetActive(false);

        // The theme is only created once all eight texture slots hold data; otherwise the windows
        // still close and nothing is added.
        for (int i = 0; i <= 7; i++)
        {
            if (TempRes[i].Length == 0)
                return;
        }
        Theme newTheme = new Theme();
        newTheme.Texture = new List<byte[]>();
        // The new pool entry is indexed by customThemes.Count, the index the new theme takes when
        // it is appended below.
        GlobalValues.MainValues.TexturePool.Add(new List<Texture>());
        for (int i = 0; i <= 7; i++)
        {
            newTheme.Texture.Add(TempRes[i]);
            Texture2D t = new Texture2D(0,0);
            t.LoadImage(TempRes[i]);
            GlobalValues.MainValues.TexturePool[customThemes.Count].Add(t);
        }

        customThemes.Add(newTheme);
    }
    
    public void SetGrayScale()
    {
    }
    public void SetColor(float value)
    {
        color = value;
    }
    public void SetSaturation(float value)
    {
        saturation = value;
    }
    public void SetIntensity(float value)
    {
        intensity = value;
    }

    public void SetTheme()
    {
        TempRes = new List<byte[]>();
        for (int i = 0; i < 8; i++)
        {
            TempRes.Add(new byte[0]);
        }
        // Custom themes follow the built-in ones in a grid of five columns, 90 units apart, with
        // the column shifted by -2 to centre it. For example, 6 built-in and 2 custom themes give
        // slot 9, row 2 and column 1, which puts the add button at (90, -134).
        int slot = themes.Length + customThemes.Count + 1;
        int row = ((slot - 1) / 5) + 1;
        int column = ((slot - 1) % 5) - 2;
        Debug.LogFormat("x:{0} y:{1} l:{2}", row, column, slot);
        CustomThemeButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(column * 90, 46 - row * 90);
        themeWindow.SetActive(true);
        // Buttons from an earlier opening are destroyed first, so the list is rebuilt without
        // duplicates.
        foreach (GameObject i in Buttons)
        {
            Destroy(i);
        }
        Buttons.Clear();
        for (int j = 0; j < customThemes.Count; j++)
        {
            int buttonSlot = themes.Length + j + 1;
            int buttonRow = ((buttonSlot - 1) / 5) + 1;
            int buttonColumn = ((buttonSlot - 1) % 5) - 2;
            GameObject themeButton = Instantiate(Base);
            themeButton.transform.parent = Content;
            themeButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(buttonColumn * 90, 46 - buttonRow * 90);
            themeButton.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            Debug.LogFormat("{0}",(-j-1));
            // Copying j gives each listener its own index; a lambda capturing the shared for-loop
            // variable would see its final value.
            int t = j;
            themeButton.GetComponent<Button>().onClick.AddListener(delegate { ChangeTheme(-t-1); });
            themeButton.SetActive(true);
            Texture2D tex = new Texture2D(0, 0);
            // Texture 6 of each custom theme is its thumbnail, the same one that EditTheme and
            // ChangeTheme show.
            tex.LoadImage(customThemes[j].Texture[6]);
            themeButton.GetComponentsInChildren<Image>()[1].sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height),Vector2.zero);
            Buttons.Add(themeButton);
        }
        // The Content height covers the add-button row plus one spare row of 90.
        Content.sizeDelta = new Vector2(0, row * 90 + 90);
    }

    public void evaluateGrayScale()
    {
        for (int i = 0; i < editorCore.themes.Length; i++)
        {
            if (editorCore.themes[i].Tile == editingCapsule)
            {
                editorCore.themes[i].useFilter = useGrayScale;
                // color / 6 is used as the hue, so color 3 gives hue 0.5. Saturation comes from
                // SetSaturation, value is fixed at 1, and intensity becomes the alpha.
                editorCore.themes[i].filterColor = Color.HSVToRGB(color / 6, saturation, 1);
                editorCore.themes[i].filterColor.a = intensity;
            }
        }
    }

    public Sprite getSprite(int i , int j)
    {
        Debug.LogFormat("{0} {1}",i,j);
        Texture2D t = new Texture2D(0, 0);
        t.LoadImage(customThemes[i].Texture[j]);
        return Sprite.Create(t, new Rect(0, 0, t.width, t.height), Vector2.zero);
    }

    public static Texture getTexture(int i, int j)
    {
        Texture2D t = new Texture2D(0, 0);
        t.LoadImage(customThemes[i].Texture[j]);
        return t;
    }

    public void ChangeTheme(int themeID)
    {
        themeWindow.SetActive(false);
        for (int i = 0; i < editorCore.themes.Length; i++)
        {
            if (editorCore.themes[i].Tile == editingCapsule)
            {
                editorCore.themes[i].ThemeID = themeID;
                // Changing the theme resets the capsule's level design to a single new
                // LevelDesign.
                editorCore.themes[i].levelDesign = new LevelDesign[1];
                editorCore.themes[i].levelDesign[0] = LevelDesign.New(0, 0);
                designEditor.UpdateTheme(themeID, i);
            }
        }
        Debug.Log(themeID);

        if (themeID < 0)
            themeIndicator.sprite = getSprite(-1 - themeID,6);
        else
            themeIndicator.sprite = themes[themeID].indicator;
    }

    public void Close()
    {
        effectWindow.SetActive(false);
        editorCore.cantInteract = false;
    }

    public void Delete()
    {
        editorCore.cantInteract = false;
        editorCore.ClearThemeInteraction(editingCapsule);
        effectWindow.SetActive(false);
    }

    public void Refresh()
    {
        // Updates the preview for each of the eight slots that holds data; empty slots keep their
        // current sprite.
        for (int i = 0; i <= 6; i++)
        {
            if (TempRes[i].Length != 0)
            {
                Texture2D temp = new Texture2D(0, 0);
                temp.LoadImage(TempRes[i]);
                Images[i].sprite = Sprite.Create(temp, new Rect(0, 0, temp.width, temp.height), Vector2.zero);
            }
        }

        if (TempRes[7].Length != 0)
        {
            Texture2D temp = new Texture2D(0, 0);
            temp.LoadImage(TempRes[7]);
            Images[7].sprite = Sprite.Create(temp, new Rect(0, 0, temp.width, temp.height), Vector2.zero);
        }
    }
}
