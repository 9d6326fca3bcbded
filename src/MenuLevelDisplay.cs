/*
 * Shows one level in the menu list and passes clicks to the manager that created it. SetData must
 * run first, because Select uses the manager and capsule it stores.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuLevelDisplay : MonoBehaviour
{
    private string path = "null";
    private MenuLevelManager mlm;
    private MenuLevelManager.LevelCapsule levelData;

    public Text levelName;
    public Text authorName;
    public Text gemCount;
    public Text boxCount;

    public GameObject gem;
    public GameObject box;
    public GameObject crown1;
    public GameObject crown2;
    public GameObject crown3;

    public void Select () {
        mlm.SelectLevel (path, levelData, this);
    }

    public void SetData (MenuLevelManager.LevelCapsule capsule, MenuLevelManager menu) {
        mlm = menu;
        levelData = capsule;
        // Storing this row in the capsule lets the manager destroy it when the level is deleted.
        levelData.barIndicator = gameObject;
        path = capsule.path;

        // The text "null" marks an unset field, so the template's existing text stays.
        if (capsule.levelName != "null") {
            levelName.text = capsule.levelName;
        }
        
        if (capsule.authorName != "null") {
            authorName.text = capsule.authorName;
        }
        
        // A count of 0 clears the text and hides the icon.
        if (capsule.gemCount > 0) {
            gemCount.text = string.Format (": {0}", capsule.gemCount);
        }
        else {
            gemCount.text = string.Empty;
            gem.SetActive (false);
        }
        
        if (capsule.boxCount > 0) {
            boxCount.text = string.Format (": {0}", capsule.boxCount);
        }
        else {
            boxCount.text = string.Empty;
            box.SetActive(false);
        }

        // Crown icons show cumulatively: a count of 2 shows the first two.
        crown1.SetActive(capsule.crownCount > 0);
        crown2.SetActive(capsule.crownCount > 1);
        crown3.SetActive(capsule.crownCount > 2);
    }
}
