namespace DalvoNor.HelperClasses
{
    /// <summary>
    /// Each tag category has its own border colour on the favourites; these turn one into the other.
    /// </summary>
    public static class WitchColorToUse
    {
        private static readonly string[,] CategoryColours =
        {
            { "contacts & web", "#f09609" },
            { "social", "#8ec63f" },
            { "video", "#e51400" },
            { "map", "#458ccc" },
            { "launch app", "#00aef0" },
            { "settings", "#ffce01" }
        };

        /// <summary>
        /// The category of a border colour; an unknown colour gives an empty category.
        /// </summary>
        public static string WhitchCategotyForIsThisColor(string colourHex)
        {
            for (int i = 0; i < CategoryColours.GetLength(0); i++)
            {
                if (string.Equals(CategoryColours[i, 1], colourHex, System.StringComparison.OrdinalIgnoreCase))
                {
                    return CategoryColours[i, 0];
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// The border colour of a category; an unknown category gets the launch app colour, the
        /// write page's default.
        /// </summary>
        public static string ThisIsTheChosenOne(string category)
        {
            for (int i = 0; i < CategoryColours.GetLength(0); i++)
            {
                if (CategoryColours[i, 0] == category)
                {
                    return CategoryColours[i, 1];
                }
            }
            return "#00aef0";
        }
    }
}
