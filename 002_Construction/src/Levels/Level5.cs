/*
 * Builds a level with a floor, one crate target, three crates, a wood piece, a bulldozer and a
 * crane, and makes the bulldozer the active control mode. The level is complete as soon as its
 * single target reports fulfilled; Start must run first because it assigns Goal1.
 */
using System.Windows;
using Construction.Objects;

namespace Construction.Levels
{
	/// <summary>
	/// This level is made of a goal, a floor, three crates and a piece of wood
	/// There's a bulldozer and a crane
	/// </summary>
	public class Level5 : ILevel
	{
		public CrateGoal Goal1 { get; set; }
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
            Goal1.Body.Position = new FarseerGames.FarseerPhysics.Mathematics.Vector2(580, 295);

            //Crate
            Crate crate = new Crate(engine);
            crate.Body.Position = new FarseerGames.FarseerPhysics.Mathematics.Vector2(400, 370);
            // Mass 5000 is ten times the 500 the bulldozer chassis is created with, so these two
            // crates are far heavier than the chassis.
            crate.Body.Mass = 5000;
			crate = new Crate(engine);
            crate.Body.Position = new FarseerGames.FarseerPhysics.Mathematics.Vector2(650, 370);
            crate.Body.Mass = 5000;

			crate = new Crate(engine);
			crate.Body.Position = new FarseerGames.FarseerPhysics.Mathematics.Vector2(500, 290);

			//Wood
			Wood wood = new Wood(engine);
            wood.Body.Position = new FarseerGames.FarseerPhysics.Mathematics.Vector2(525, 330);
            wood.Body.Mass = 500;

            //Bulldozer
            Bulldozer = new Bulldozer(engine);

			// Crane
            Crane = new Crane(engine);
			// This crane range spans x 50 to 230 and y 0 to 250, a narrower strip than in Level4.
			AllowedCraneRange = new Rect(50, 0, 180, 250);

            RemainingWood = 1;
            // No crates can be dropped here and only one piece of wood.
            RemainingCrate = 0;

            engine.Mode = ControlMode.Bulldozer;
			Goal = "Get the bulldozer up to move the crate";
		}

		public bool IsComplete(GameEngine engine)
		{
			int hit = 0;

			if (Goal1.IsGoalFulfilled(engine))
				hit++;

			if (hit == 1)
				return true;
			else
				return false;
		}
	}
}
