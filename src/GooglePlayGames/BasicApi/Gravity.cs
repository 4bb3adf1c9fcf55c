namespace GooglePlayGames.BasicApi
{
    /// <summary>Specifies where popups should be shown. </summary>
    public enum Gravity
    {
        /// <summary>Popups should appear at the top of the screen. </summary>
        TOP = 48,

        /// <summary>Popups should appear at the bottom of the screen.  </summary>
        BOTTOM = 80,

        /// <summary>Popups should appear on the left side of the screen. </summary>
        LEFT = 3,

        /// <summary>Popups should appear on the right side of the screen. </summary>
        RIGHT = 5,

        /// <summary>Popups should appear centered horizontally.</summary>
        CENTER_HORIZONTAL = 1
    }
}
