/*
 * Shows the model variant of an enemy that matches the level style in GlobalValues, falling back
 * to the default objects when no variant matches. Every instance subscribes OnChange to the static
 * events delegate in Start and unsubscribes in OnDestroy, so invoking events restyles every live
 * enemy at once. geralType instances read levelStyle[0]; others read levelStyle[type].
 */
using UnityEngine;

public class EnemyDesign : MonoBehaviour {
    public static MyDelegate events;
    public short type;
    public bool geralType;
    [System.Serializable]
    public class EnemyStyleSetting
    {
        public int type;
        public GameObject[] style;
    }
    public EnemyStyleSetting[] styles;
    public GameObject[] defaultStyle;

    private void Start()
    {
        events += OnChange;
        OnChange();
    }

    private void OnDestroy()
    {
        events -= OnChange;
    }

    void OnChange()
    {
        bool defaultNeeded;
        if (geralType)
        {
            if (GlobalValues.MainValues.levelStyle[0] == 0)
            {
                UseDefault();
                return;
            }
            else
            {
                // Style 0 has already chosen the default above; a negative style leaves the
                // current objects as they are.
                if (GlobalValues.MainValues.levelStyle[0] < 1) return;
                bool defaultUsed = true;
                // Non-matching variants are hidden before matching ones are shown, so an object
                // listed under two types ends up active if either type matches.
                foreach (EnemyStyleSetting es in styles)
                {
                    if (es.type != GlobalValues.MainValues.levelStyle[0])
                        foreach (GameObject me in es.style)
                            me.SetActive(false);
                }
                foreach (EnemyStyleSetting es in styles)
                {
                    if (es.type == GlobalValues.MainValues.levelStyle[0])
                    {
                        defaultUsed = false;
                        HideDefault();
                        foreach (GameObject me in es.style)
                            me.SetActive(true);
                    }
                }
                if (defaultUsed)
                {
                    UseDefault();
                }
                return;
            }
        }
        defaultNeeded = true;
        // With no matching entry, defaultNeeded stays true and the defaults are shown; several
        // matching entries are all activated.
        foreach (EnemyStyleSetting es in styles)
        {
            if (es.type != GlobalValues.MainValues.levelStyle[type])
                foreach (GameObject me in es.style)
                    me.SetActive(false);
        }
        foreach (EnemyStyleSetting es in styles)
        {
            if (es.type == GlobalValues.MainValues.levelStyle[type])
            {
                defaultNeeded = false;
                HideDefault();
                foreach (GameObject me in es.style)
                    me.SetActive(true);
            }
        }
        if (defaultNeeded)
        {
            UseDefault();
        }
    }

    /// <summary>
    /// Hides every variant, not just the one last shown, before showing the defaults.
    /// </summary>
    private void UseDefault()
    {
        foreach (EnemyStyleSetting es in styles)
        {
            foreach (GameObject me in es.style)
                me.SetActive(false);
        }
        foreach (GameObject de in defaultStyle)
        {
            de.SetActive(true);
        }
    }

    private void HideDefault()
    {
        foreach (GameObject de in defaultStyle)
        {
            de.SetActive(false);
        }
    }
}
