using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// Enumeration of how to lock the scrolls ability to scroll through items, either automatically using snap in properties, or manually, using scripting to align it with an object
    /// </summary>
    public enum NavigationMode
    {
        /// <summary>
        /// Automated method using inserts movement for scrolling from one object to the next
        /// </summary>
        Auto,
        /// <summary>
        /// Manual method using scripting to select an object
        /// </summary>
        Manual,
    }
}
