using UnityEngine;

namespace Host
{
    /// <summary>
    /// The built-in themes, their themed materials and the design options, shared by the editor and
    /// the game scene.
    /// </summary>
    public static class Themes
    {
        public static readonly string[] Names = { "Day", "Night", "Desert", "Ice", "Lava" };

        // The themed materials, in the order a custom theme's eight textures go on them.
        public static readonly string[] MaterialNames = { "Ground", "GroundSide", "Obstacle", "Pickup", "Decor", "Sky", "Icon", "Background" };

        static readonly Color[] Grounds = { new Color(0.9f, 0.9f, 0.85f), new Color(0.2f, 0.2f, 0.35f), new Color(0.9f, 0.75f, 0.45f), new Color(0.8f, 0.95f, 1f), new Color(0.3f, 0.1f, 0.05f) };
        static readonly Color[] Obstacles = { new Color(0.3f, 0.5f, 0.9f), new Color(0.6f, 0.3f, 0.9f), new Color(0.6f, 0.35f, 0.1f), new Color(0.4f, 0.7f, 0.9f), new Color(1f, 0.4f, 0f) };
        static readonly Color[] Skies = { new Color(0.55f, 0.8f, 1f), new Color(0.02f, 0.02f, 0.1f), new Color(1f, 0.85f, 0.6f), new Color(0.9f, 0.95f, 1f), new Color(0.4f, 0.05f, 0f) };

        // The design options: option type i sets MainValues.levelStyle[i]; type 1 is the look of the
        // Block obstacle.
        public static readonly string[][] DesignNames =
        {
            new[] { "Classic", "Modern" },
            new[] { "Spiky blocks", "Round blocks" },
            new[] { "Tall lasers" },
            new[] { "Glass gates" },
        };

        public static Material[] NewMaterials()
        {
            Material[] materials = new Material[MaterialNames.Length];
            for (int i = 0; i < materials.Length; i++)
                materials[i] = new Material((Shader)null) { name = MaterialNames[i] };
            return materials;
        }

        public static ThemeManager Add(GameObject holder, Camera view, Material[] materials)
        {
            ThemeManager manager = holder.AddComponent<ThemeManager>();
            manager.view = view;
            manager.themedMaterials = materials;
            manager.themes = new ThemeManager.ThemeLook[Names.Length];
            for (int i = 0; i < Names.Length; i++)
            {
                Color[] colors = new Color[materials.Length];
                for (int m = 0; m < colors.Length; m++)
                    colors[m] = m < 2 ? Grounds[i] : m < 5 ? Obstacles[i] : Skies[i];
                manager.themes[i] = new ThemeManager.ThemeLook { name = Names[i], colors = colors, fogColor = Skies[i], backgroundColor = Skies[i] };
            }
            return manager;
        }

        // The name of the theme the view shows: a built-in one by its colours, else the custom one.
        public static string Current(ThemeManager manager)
        {
            if (manager.themedMaterials[0].mainTexture != null) return "custom";
            foreach (ThemeManager.ThemeLook look in manager.themes)
                if (look.backgroundColor == manager.view.backgroundColor && look.colors[0] == manager.themedMaterials[0].color) return look.name;
            return "none";
        }
    }
}
