/*
 * Builds the first level: a floor, one crate goal at (500,370), one crate 100 units to its left at
 * (400,370) and a bulldozer. No wood or crates are left to place, and the control mode is set to
 * Bulldozer. Completion depends only on that one goal being fulfilled.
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
    /// First level, 1 crate and 1 bulldozer, nothing else.
    /// </summary>
    public class Level1:ILevel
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

        /// <summary>
        /// The floor and crate are kept only as locals, so the level holds no reference to them.
        /// Crane and AllowedCraneRange stay unset.
        /// </summary>
        public void Start(GameEngine engine)
        {
            Floor f = new Floor(engine);
            Goal1 = new CrateGoal(engine);
            Goal1.Body.Position = new Vector2(500, 370);

            Crate c = new Crate(engine);
            c.Body.Position = new Vector2(400, 370);

          
            Bulldozer = new Bulldozer(engine);

            RemainingWood = 0;
            RemainingCrate = 0;

            engine.Mode = ControlMode.Bulldozer;
            Goal = "Move the crate to it's correct location using the bulldozer";
        }

        /// <summary>
        /// Needs Start to run first, since Goal1 is null until then.
        /// </summary>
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
