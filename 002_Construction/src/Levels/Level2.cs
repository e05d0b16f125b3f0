/*
 * Builds the second level: a floor, one crate goal at (500,370) and a crane, with one crate
 * available and no bulldozer. The control mode is left at Nothing so that the player starts the
 * crane. The level is complete when that single goal is fulfilled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Construction.Objects;
using FarseerGames.FarseerPhysics.Mathematics;


namespace Construction.Levels
{
    /// <summary>
    /// Second level, 1 crate dropped with the crane, no bulldozer/nails
    /// </summary>
    public class Level2:ILevel
    {
        public CrateGoal Goal1
        {
            get;
            set;
        }

        public Crane Crane
        {
            get;
            set;
        }
        public Rect AllowedCraneRange
        {
            get;
            set;
        }
        public Bulldozer Bulldozer
        {
            get;
            set;
        }

       
        public int RemainingWood
        {
            get;
            set;
        }

        public int RemainingCrate
        {
            get;
            set;
        }

        public string Goal
        {
            get;
            set;
        }

        #region ILevel Members

        public void Start(GameEngine engine)
        {
            Floor f = new Floor(engine);
            Goal1 = new CrateGoal(engine);
            Goal1.Body.Position = new Vector2(500,370);

            Crane = new Crane(engine);
            // Rect takes x, y, width and height, so this area spans x 50 to 550 and y 0 to 150,
            // near the top of the canvas.
            AllowedCraneRange = new Rect(50, 0, 500, 150);

            RemainingWood = 0;
            // One crate is available for the crane to drop; RemainingWood stays zero.
            RemainingCrate = 1;

            engine.Mode = ControlMode.Nothing;
            Goal = "Drop a crate into the specified location using the crane\r\n(Press 'A' to start the crane)";
        }

        public bool IsComplete(GameEngine engine)
        {
            if (Goal1.IsGoalFulfilled(engine))
                return true;
            else
                return false;

         
        }

        #endregion
    }
}
