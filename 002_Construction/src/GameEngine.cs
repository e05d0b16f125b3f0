/*
 * Runs the game: it owns the drawing canvas, an optional debug canvas, the Farseer physics
 * simulator, the per-frame entity list and the control mode. Each GameLoop call advances physics
 * in five small steps and raises HandleKeyboard after each step. It then updates every entity once
 * and, if a debug canvas is set, redraws the geometry outlines. ClearLevel, which the constructor
 * also calls, empties the entities and the canvas and puts in a freshly configured simulator. Best
 * times stay in memory and are saved or loaded as plain text through Storage.
 */
using System;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Text;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Mathematics;
using System.Windows.Shapes;
using System.Windows.Media;
using FarseerGames.FarseerPhysics.Collisions;

namespace Construction
{
    /// <summary>
    /// Enum determening the control given to the user
    /// </summary>
    public enum ControlMode
    {
        Nothing,
        Bulldozer,
        Crane
    }
    /// <summary>
    /// Main engine setings for the game
    /// </summary>
    public class GameEngine
    {


        #region Properties and fields
        /// <summary>
        /// Holds one TimeSpan per int key. SaveBestTimes writes these as key|time# pairs and
        /// LoadBestTimes adds them back, so keys must be unique.
        /// </summary>
        public Dictionary<int, TimeSpan> BestTimes = new Dictionary<int, TimeSpan>();

        /// <summary>
        /// Raised five times per GameLoop with null event arguments, so handlers must not read e.
        /// </summary>
        public event EventHandler HandleKeyboard;

        public Canvas DrawingCanvas
        {
            get;
            set;
        }
        public Canvas DebugCanvas
        {
            get;
            set;
        }
        /// <summary>
        /// ClearLevel assigns a new instance, so anything still holding the old simulator works on
        /// a discarded world.
        /// </summary>
        public PhysicsSimulator PhysicsSimulator
        {
            get;
            set;
        }
        public List<IUpdateable> Entities
        {
            get;
            set;
        }
        public ControlMode Mode
        {
            get;
            set;
        }
        #endregion
        public GameEngine(Canvas canvas)
        {
            this.DrawingCanvas = canvas;
            this.Entities = new List<IUpdateable>();
            // Must come after Entities and DrawingCanvas are set, because ClearLevel clears both
            // and would throw on null.
            ClearLevel();
        }

        #region Gameloop methods
        /// <summary>
        /// Method invoked on every frame change
        /// </summary>
        public void GameLoop()
        {
            // Five steps of 0.002 advance the world by 0.01 per frame. Input handlers run between
            // the steps, so their forces act on each small step.
            PhysicsSimulator.Update(.002f);

            OnHandleKeyboard();

            PhysicsSimulator.Update(.002f);

            OnHandleKeyboard();

            PhysicsSimulator.Update(.002f);

            OnHandleKeyboard();

            PhysicsSimulator.Update(.002f);

            OnHandleKeyboard();

            PhysicsSimulator.Update(.002f);

            OnHandleKeyboard();


            // Entities update once, after all physics steps. Adding or removing entities from
            // inside Update would make this foreach throw an InvalidOperationException.
            foreach (IUpdateable entity in Entities)
            {
                entity.Update(this);
            }
            if (DebugCanvas != null)
            {
                DrawDebugVertices();
            }
        }
      
        /// <summary>
        /// Raises the handle keyboard eventsince you can only handle keyboards in the main canvas
        ///. So the gameloop needs to be public which needs to call this method
        /// </summary>
        protected void OnHandleKeyboard()
        {
            if (HandleKeyboard != null)
                HandleKeyboard(this, null);
        }

        #endregion

        #region Debug
       /// <summary>
       /// Splits on '#' and then on '|': "1|00:01:05#2|00:00:40#" yields {1: 1m05s, 2: 40s}, and
       /// the empty piece after the last '#' fails the Length check. Any error ends loading
       /// silently and keeps the pairs read before it, for example a missing file, a bad number or
       /// a key already in BestTimes.
       /// </summary>
       public void LoadBestTimes()
        {
            try
            {
                string data = Storage.LoadData("BestTimes.txt");
                string[] Dictlist = data.Split('#');
                foreach (string StrPair in Dictlist)
                {
                    string[] pair = StrPair.Split('|');
                    if (pair.Length > 1)
                    {
                        BestTimes.Add(int.Parse(pair[0]), TimeSpan.Parse(pair[1]));
                    }
                }
            }
            catch
            {
                // File is broken, not my problem;
            }
        }
        public void SaveBestTimes()
        {
            StringBuilder sb = new StringBuilder();
            foreach (int key in BestTimes.Keys)
            {
                sb.Append(key);
                sb.Append("|");
                sb.Append(BestTimes[key].ToString());
                sb.Append("#");
            }
            Storage.SaveData(sb.ToString(), "BestTimes.txt");

        }

        /// <summary>
        /// Clears the debug canvas and draws one magenta segment per vertex of every geometry,
        /// closing each outline: four vertices give 0-1, 1-2, 2-3 and 3-0. The count comes from
        /// LocalVertices while the coordinates come from WorldVertices.
        /// </summary>
        public void DrawDebugVertices()
        {
            DebugCanvas.Children.Clear();
            int vertCount = 0;
            for (int i = 0; i < PhysicsSimulator.GeomList.Count; i++)
            {
                vertCount = PhysicsSimulator.GeomList[i].LocalVertices.Count;
                for (int j = 0; j < vertCount; j++)
                {
                    Line lineSegment = new Line();
                    lineSegment.Fill = new SolidColorBrush(Colors.Transparent);
                    lineSegment.Stroke = new SolidColorBrush(Colors.Magenta);
                    lineSegment.StrokeThickness = 1;
                    if (j < vertCount - 1)
                    {
                        lineSegment.X1 = PhysicsSimulator.GeomList[i].WorldVertices[j].X;
                        lineSegment.Y1 = PhysicsSimulator.GeomList[i].WorldVertices[j].Y;
                        lineSegment.X2 = PhysicsSimulator.GeomList[i].WorldVertices[j + 1].X;
                        lineSegment.Y2 = PhysicsSimulator.GeomList[i].WorldVertices[j + 1].Y;
                    }
                    else
                    {
                        lineSegment.X1 = PhysicsSimulator.GeomList[i].WorldVertices[j].X;
                        lineSegment.Y1 = PhysicsSimulator.GeomList[i].WorldVertices[j].Y;
                        lineSegment.X2 = PhysicsSimulator.GeomList[i].WorldVertices[0].X;
                        lineSegment.Y2 = PhysicsSimulator.GeomList[i].WorldVertices[0].Y;
                    }
                    DebugCanvas.Children.Add(lineSegment);
                }
            }
        }
        #endregion
        /// <summary>
        /// Resets the level, removes all entities and resets physics engine.
        /// </summary>
        public void ClearLevel()
        {
            // Only the drawing canvas is emptied here; the debug canvas is cleared on the next
            // DrawDebugVertices call.
            Entities.Clear();
            DrawingCanvas.Children.Clear();
            // Canvas Y grows downward, so this gravity pulls bodies toward the bottom of the
            // screen.
            PhysicsSimulator = new PhysicsSimulator(new Vector2(0, 1000)); //Gravity of 1000 is good!
            PhysicsSimulator.AllowedPenetration = .2f;
            PhysicsSimulator.MaxContactsToResolve = 4;
            PhysicsSimulator.InactivityController.ActivationDistance = 200;
            PhysicsSimulator.InactivityController.MaxIdleTime = 1000;

        }
    }
}
