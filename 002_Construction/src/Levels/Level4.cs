/*
 * Builds a level with a floor, three crate targets, two loose crates and a crane, then reports
 * completion once all three targets are satisfied. Start must run before IsComplete, because
 * IsComplete reads Goal1 to Goal3, which only Start assigns.
 */
using System.Windows;
using Construction.Objects;

namespace Construction.Levels
{
	/// <summary>
	/// This level consists of a floor and three goals
	/// You can drop wood and stacks of crates
	/// </summary>
	public class Level4 : ILevel
	{
		public CrateGoal Goal1 { get; set; }
		public CrateGoal Goal2 { get; set; }
		public CrateGoal Goal3 { get; set; }
		public Crane Crane { get; set; }
		public Rect AllowedCraneRange { get; set; }
		public Bulldozer Bulldozer { get; set; }
		public int RemainingWood { get; set; }
		public int RemainingCrate { get; set; }
		public string Goal { get; set; }

		public void  Start(GameEngine engine)
		{
 			//Floor
	        Floor floor = new Floor(engine);

            //Crate goal
            Goal1 = new CrateGoal(engine);
            Goal1.Body.Position = new FarseerGames.FarseerPhysics.Mathematics.Vector2(300, 295);

            //Crate goal
            Goal2 = new CrateGoal(engine);
            Goal2.Body.Position = new FarseerGames.FarseerPhysics.Mathematics.Vector2(200, 225);

            //Crate goal
            Goal3 = new CrateGoal(engine);
            Goal3.Body.Position = new FarseerGames.FarseerPhysics.Mathematics.Vector2(400, 225);

            //Crate
            Crate crate = new Crate(engine);
            crate.Body.Position = new FarseerGames.FarseerPhysics.Mathematics.Vector2(200, 370);
			
			//Crate
            crate = new Crate(engine);
            crate.Body.Position = new FarseerGames.FarseerPhysics.Mathematics.Vector2(400, 370);
			
			// Crane
            Crane = new Crane(engine);
			// Rect takes x, y, width and height, so this range covers x 50 to 550 and y 0 to 250.
			AllowedCraneRange = new Rect(50, 0, 500, 250);

            // Two wood pieces and three crates are available to drop in this level.
            RemainingWood = 2;
            RemainingCrate = 3;

            engine.Mode = ControlMode.Nothing;
			Goal = "Arrange the crates into the specified locations using the crane\r\nNow you can drop wood pieces pressing 'Q'";
		}

		public bool IsComplete(GameEngine engine)
		{
			// All three checks run even when an earlier one fails; true only when hit reaches 3,
			// e.g. two fulfilled goals give 2 and the level stays incomplete.
			int hit = 0;

			if (Goal1.IsGoalFulfilled(engine))
				hit++;

			if (Goal2.IsGoalFulfilled(engine))
				hit++;

			if (Goal3.IsGoalFulfilled(engine))
				hit++;

			if (hit == 3)
				return true;
			else
				return false;
		}
	}
}
