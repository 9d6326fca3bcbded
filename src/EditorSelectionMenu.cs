using UnityEngine;
using UnityEngine.UI;

public class EditorSelectionMenu : MonoBehaviour {

    public Editor1 editorCore;
    [Space]
    public ButtonCapsule groundOptions;
    public ButtonCapsule enemyOptions;
    public ButtonCapsule itemOptions;
    [Space]
    public SlotSetup groundSetup;
    public SlotSetup enemySetup;
    public SlotSetup itemSetup;
    [Space]
    public Transform buttonTemplate;
    public InternalSelection multiSelection;

    ButtonHolder[][] buttons;

    void Start () {
        InstantiateSetup();
    }

    void InstantiateSetup()
    {
        buttons = new ButtonHolder[3][];
        // For each of the three blocks
        for (byte i = 0; i < 3; i++)
        {
            // I define the setup to be instatiated
            ButtonCapsule mySetup = enemyOptions;
            SlotSetup sLot = enemySetup;

            switch (i)
            {
                case 0:
                    mySetup = groundOptions;
                    sLot = groundSetup;
                    break;
                case 1:
                    mySetup = enemyOptions;
                    sLot = enemySetup;
                    break;
                case 2:
                    mySetup = itemOptions;
                    sLot = itemSetup;
                    break;
                default:
                    break;
            }
            // and initialize that many buttons and options
            buttons[i] = new ButtonHolder[mySetup.capsules.Length + 1];
            // and set up their positions

            // verticalCounter starts at 0, while layerCounter will add 1 every "sLot.verticalPositions" 
            float verticalCounter = 0;
            float layerCounter = 0f;
            // for the method, you first want to only count the capsules, not the selections
            // since a single capsule can have multiple selections

            // for each capsule you will find in the Setup list
            for (int j = 0; j <= mySetup.capsules.Length; j++)
            {
                // If the vertical counter ever reaches starts a new layer, reset counter and increment layer
                if (verticalCounter >= sLot.verticalLimit)
                {
                    verticalCounter = 0;
                    layerCounter += 1f;
                }
                // Instatiate the button as child of the block, just for now
                Transform t = Instantiate(buttonTemplate, Vector3.zero, Quaternion.identity, sLot.block);
                // set its initial position
                t.localPosition = new Vector3(sLot.startX + layerCounter * sLot.horizontalSpace, sLot.startY + verticalCounter * sLot.verticalSpace, 0);
                ButtonHolder holder = t.GetComponent<ButtonHolder>();
                // set its correct block
                holder.editor = i;
                if (j == 0)
                    holder.button.colors = ColorBlock.defaultColorBlock;
                if (j > 0)
                {
                    // The prefab checks for the optional thumbnail, and if it doesnt exist, the selection's icon is used
                    if (mySetup.capsules[j - 1].thumb != null)
                        holder.optionalImage.sprite = mySetup.capsules[j-1].thumb;
                    else
                        holder.optionalImage.sprite = mySetup.capsules[j - 1].selections[0].icon;
                    // the prefab is set to be multiselect if and only if we actually have more than 1 selection for the capsule
                    holder.mult = mySetup.capsules[j - 1].selections.Length > 1;

                    // the selectable call is for the prefab to check for those options
                    holder.Selectable(i);
                }
                // buttonID is for the method to communicate exactly which button was pressed
                holder.buttonID = j;
                // Adds the button to the list
                buttons[i][j] = holder;
                verticalCounter += 1;
            }
            // At the end, set the blocks visual sizes to fit the buttons
            switch (i)
            {
                case 0:
                    RectTransform groundRect = groundSetup.block.GetComponent<RectTransform>();
                    Vector2 groundSize = groundRect.sizeDelta;
                    groundSize.x =   sLot.startX + layerCounter * sLot.horizontalSpace + sLot.horizontalSpace / 2;
                    groundRect.sizeDelta = groundSize;
                    break;
                case 1:
                    RectTransform enemyRect = enemySetup.block.GetComponent<RectTransform>();
                    Vector2 enemySize = enemyRect.sizeDelta;
                    enemySize.x =   sLot.startX + layerCounter * sLot.horizontalSpace + sLot.horizontalSpace / 2;
                    enemyRect.sizeDelta = enemySize;
                    break;
                case 2:
                    Debug.Log(layerCounter);
                    RectTransform itemRect = itemSetup.block.GetComponent<RectTransform>();
                    Vector2 itemSize = itemRect.sizeDelta;
                    itemSize.x = sLot.startX + layerCounter * sLot.horizontalSpace + sLot.horizontalSpace / 2;
                    itemRect.sizeDelta = itemSize;
                    break;
                default:
                    break;
            }
        }
    }

    int[] lastSelected = new int[2];

	public void ButtonTrigger(byte editor, int buttonID)
    {
        // First, unselect every button, and select the current one
        for (int j = 0; j < buttons.Length; j++)
        {
            for (int i = 0; i < buttons[j].Length; i++)
            {
                if (buttons[j][i] != null)
                    buttons[j][i].Selectable(editor);
            }
        }

        // If the button has multiselect AND is clicking twice at the same button..
        if (buttons[editor][buttonID].mult && lastSelected[0] == editor && lastSelected[1] == buttonID)
        {
            // Trigger the selection menu
            switch (editor)
            {
                case 0:
                    multiSelection.TriggerMenu(groundOptions.capsules[buttonID - 1], 1);
                    break;
                case 1:
                    multiSelection.TriggerMenu(enemyOptions.capsules[buttonID - 1], 2);
                    break;
                case 2:
                    multiSelection.TriggerMenu(itemOptions.capsules[buttonID - 1], 3);
                    break;
                default:
                    break;
            }
            // And set up the last selected, then EXIT
            lastSelected[0] = editor;
            lastSelected[1] = buttonID;
            return;
        }

        // otherwise, set up the editor, depending on which was selected
        switch (editor)
        {
            case 0:
                if (buttonID > 0)
                    SetEditor(1, groundOptions.capsules[buttonID - 1].selections[0].ID, groundOptions.capsules[buttonID - 1].selections[0].args);
                else
                    SetEditor(1, 0, "n");
                break;
            case 1:
                if (buttonID > 0)
                    SetEditor(2, enemyOptions.capsules[buttonID - 1].selections[0].ID, enemyOptions.capsules[buttonID - 1].selections[0].args);
                else
                    SetEditor(2, 0, "n");
                break;
            case 2:
                if (buttonID > 0)
                    SetEditor(3, itemOptions.capsules[buttonID - 1].selections[0].ID, itemOptions.capsules[buttonID - 1].selections[0].args);
                else
                    SetEditor(3, 0, "n");
                break;
            default:
                break;
        }

        // And set up the last selected
        lastSelected[0] = editor;
        lastSelected[1] = buttonID;
    }

    // SetEditor is to set up the editor class for comunication when any button is pressed
    void SetEditor(byte editor, int id, string args)
    {
        editorCore.placementIndex = id;
        editorCore.placementArgs = args;
        editorCore.canBuild = editor;
    }

    [System.Serializable]
    public class SlotSetup
    {
        public Transform block;
        // How far one button from another is vertically,
        public float verticalSpace;
        // How far one button from another is horizontally,
        public float horizontalSpace;
        // The first button's position
        public float startX = 44f,startY = 44f;
        // How many buttons are needed in one block before a new one moves to the right
        public int verticalLimit = 1;
    }

    [System.Serializable]
    public class ButtonCapsule
    {
        // A block of any number of selections, with a custom thumb. 
        // "THUMB" is an image that shows up in the editor, that represents the capsule
        // As such, it should not exist inside a Selection
        // "SELECTIONS" are the specific things that can be placed in the world through the editor
        // such as enemies and items
        [System.Serializable]
        public class Capsules
        {
            public Sprite thumb;
            public Selection[] selections;
        }
        // A set to provide the game with all info it needs to place a prefab in the world
        [System.Serializable]
        public class Selection
        {
            // "VISUAL" is a 3d model for the tooltip system
            // the visual trnasform of a selection will be instatiated and displayyed over the cursor
            public Transform visual;
            // "ICON" is the image used in the multiselect menu
            public Sprite icon;
            // "ID" connects this selection with its proper classes that describe how to handle it
            public int ID;
            public Modifiers mod;
            public string args = "n";
        }
        // Where all these options are assigned
        public Capsules[] capsules;
    }
}
