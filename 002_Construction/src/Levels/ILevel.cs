/*
 * Defines what each level exposes to the game: the bulldozer and crane it may create, the crane's
 * allowed area, the remaining wood and crate counts and a goal text. Start builds the scene and
 * IsComplete tests whether the level is won.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Construction.Objects;

namespace Construction.Levels
{
    /// <summary>
    /// Interface for new levels to add
    /// </summary>
    public interface ILevel
    {
        Bulldozer Bulldozer
        {
            get;
            set;
        }
        Crane Crane
        {
            get;
            set;
        }
        Rect AllowedCraneRange
        {
            get;
            set;
        }
        int RemainingWood
        {
            get;
            set;

        }
        int RemainingCrate
        {
            get;
            set;
        }
        string Goal
        {
            get;
            set;
        }
        void Start(GameEngine engine);
        bool IsComplete(GameEngine engine);
    }
}
