using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Construction.Visuals
{
    /// <summary>
    /// Tracks which keys are held down, from the KeyDown and KeyUp events of the element it is
    /// attached to.
    /// </summary>
    public class KeyHandler
    {
        private readonly HashSet<Key> pressedKeys = new HashSet<Key>();

        public void Attach(UIElement element)
        {
            element.KeyDown += new KeyEventHandler(element_KeyDown);
            element.KeyUp += new KeyEventHandler(element_KeyUp);
        }

        public bool IsKeyPressed(Key key)
        {
            return pressedKeys.Contains(key);
        }

        private void element_KeyDown(object sender, KeyEventArgs e)
        {
            pressedKeys.Add(e.Key);
        }

        private void element_KeyUp(object sender, KeyEventArgs e)
        {
            pressedKeys.Remove(e.Key);
        }
    }
}
