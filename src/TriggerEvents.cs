/*
 * Fires level filter and theme changes as the ball advances along z. SetValues stores both arrays,
 * finds the largest trigger position of each and catches up on every trigger already behind the
 * ball. After that, Update advances each cursor whenever the ball passes it. Restart rewinds both
 * cursors and replays the catch-up.
 */
using UnityEngine;

public class TriggerEvents : MonoBehaviour
{
    public ThemeManager themeManager;

    FilterInfo[] filters;
    ThemeCapsule[] themes;

    Transform ballPos;

    /// <summary>
    /// Starting at int.MinValue means the first update fires nothing and only moves the cursor to
    /// the smallest trigger position.
    /// </summary>
    int nextFilterPos = int.MinValue;
    int nextThemePos = int.MinValue;

    int endFilterPos;
    int endThemePos;

    bool noThemes;
    bool noFilters;

    void Start()
    {
        ballPos = GlobalValues.MainValues.ball;
    }

    // Update is called once per frame
    void Update()
    {
        if (nextFilterPos < ballPos.position.z && !noFilters)
        {
            UpdateFilter();
        }
        if (nextThemePos < ballPos.position.z && !noThemes)
        {
            UpdateTheme();
        }
    }

    /// <summary>
    /// End positions start at 0 and only rise, so if every position is 0 or below the end stays 0.
    /// </summary>
    void GetEndValues()
    {
        foreach(FilterInfo x in filters)
        {
            if(x.pos > endFilterPos)
            {
                endFilterPos = x.pos;
            }
        }
        foreach (ThemeCapsule x in themes)
        {
            if (x.Tile > endThemePos)
            {
                endThemePos = x.Tile;
            }
        }
    }

    public void SetValues(FilterInfo[] filters, ThemeCapsule[] themes)
    {
        this.filters = filters;
        this.themes = themes;

        ballPos = GlobalValues.MainValues.ball;

        GetEndValues();

        StablishEvens();
    }

    public void Restart()
    {
        nextFilterPos = int.MinValue;
        nextThemePos = int.MinValue;
        noFilters = false;
        noThemes = false;
        StablishEvens();
    }

    void StablishEvens()
    {
        while(nextFilterPos < ballPos.position.z && !noFilters)
        {
            UpdateFilter();
        }
        while (nextThemePos < ballPos.position.z && !noThemes)
        {
            UpdateTheme();
        }
    }

    /// <summary>
    /// Fires every filter whose position equals the cursor, then moves the cursor to the smallest
    /// position above it. With positions {10, 25, 25} the cursor goes 10 then 25, and both 25
    /// entries fire together. When the cursor equals endFilterPos, noFilters stops further calls.
    /// </summary>
    void UpdateFilter()
    {
        if(filters == null)
        {
            noFilters = true;
            return;
        }
        if(filters.Length < 1)
        {
            noFilters = true;
        }
        int resultPos = 0;
        int closestPos = int.MaxValue;

        for (int i = 0; i < filters.Length; i++)
        {
            if (nextFilterPos == filters[i].pos)
            {
                SetFilter(filters[i].pos, filters[i].data);
            }
            if(nextFilterPos == endFilterPos)
            {
                noFilters = true;
            }

            if(filters[i].pos > nextFilterPos)
            {
                if(filters[i].pos < closestPos)
                {
                    closestPos = filters[i].pos;
                    resultPos = filters[i].pos;
                }
            }

        }
        // If no position lies above the cursor, resultPos stays 0.
        nextFilterPos = resultPos;
    }

    /// <summary>
    /// Same cursor walk as UpdateFilter, over each theme's Tile, handing each match to
    /// themeManager.CompleteChange.
    /// </summary>
    void UpdateTheme()
    {
        if(themes == null)
        {
            noThemes = true;
            return;
        }
        if(themes.Length < 1)
        {
            noThemes = true;
        }

        int resultPos = 0;
        int closestPos = int.MaxValue;

        for (int i = 0; i < themes.Length; i++)
        {
            if (nextThemePos == themes[i].Tile)
            {
                themeManager.CompleteChange(themes[i]);
            }
            if (nextThemePos == endThemePos)
            {
                noThemes = true;
            }

            if (themes[i].Tile > nextThemePos)
            {
                if (themes[i].Tile < closestPos)
                {
                    closestPos = themes[i].Tile;
                    resultPos = themes[i].Tile;
                }
            }
        }
        nextThemePos = resultPos;
    }

    /// <summary>
    /// Without a FilterManager instance this only logs, yet the caller still moves its cursor past
    /// the trigger.
    /// </summary>
    void SetFilter(float triggerPos, string[] args)
    {
        if (FilterManager.filterManager != null)
        {
            FilterManager.filterManager.SetEffect(triggerPos, args);
        }
        else
        {
            Debug.LogError("There is no FilterManager yet");
        }
    }
}
