/*
 * Runs a touch-driven physics scene in which a DNA double strand is split, copied and read three
 * links at a time while a polypeptide chain grows beside it. The Mode property holds the stage,
 * and its change event drives the physics steps: splitting bonds with touches, pushing the inner
 * strand down, revealing a draggable copy, and starting replication when that copy reaches the
 * starter sensor. During replication a 30 ms timer slides the copy left until the link at
 * CopyIndex hits the stopper. PairDNA then bonds the next triplet and lowers CopyIndex by three,
 * and each stop adds one polypeptide node and asks the parent Nucleus for a receptor. Every sprite
 * follows its geom through the GeomGraphics map, which the render loop's Draw callback reads each
 * frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Media.Animation;

using Microsoft.Surface.Presentation;
using Microsoft.Surface.Presentation.Controls;

using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Dynamics.Joints;
using FarseerGames.FarseerPhysics.Dynamics.Springs;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Mathematics;
using FarseerGames.FarseerPhysics.Collisions;

using FarseerPhysics.Utilities;
using FarseerPhysics.Utilities.RenderSystem;
using FarseerPhysics.Utilities.ElementPickers;

using System.Windows.Threading;
using Cell_Explorer;

using Path = FarseerGames.FarseerPhysics.Dynamics.Path;

namespace DNAProto1 {
    /// <summary>
    /// Interaction logic for DNACopyControl.xaml
    /// </summary>
    public partial class DNACopyControl : SurfaceUserControl
    {
        /// <summary>
        /// Stages in the order the code moves through them; SplitDNA is the first member, so it is
        /// also the default value of _Mode.
        /// </summary>
        public enum Modes 
        {
            SplitDNA,
            CreatingNewStrand,
            WaitingForReplication,
            DNAReplication,
            FinishedReplication
        }
        /// <summary>
        /// Holds the default (first) member until the constructor assigns SplitDNA, so that first
        /// assignment raises no event.
        /// </summary>
        private Modes _Mode;

        /// <summary>
        /// Setting Mode is what drives the stage reactions. Handlers run through DNAModeChanged
        /// before the new value is stored, so during the event Mode still returns the old stage,
        /// and the arguments carry both stages.
        /// </summary>
        public Modes Mode
        {
            get { return this._Mode; }
            set 
            {
                // The event is raised only for a real change that has at least one subscriber;
                // assigning the current stage again only writes the console line.
                if (this._Mode != value &&
                    DNAModeChanged != null)
                {
                    DNAModeChanged(this, new DNAModeChangesEventArgs(value, this.Mode));
                }

                // Written on every assignment, changed or not.
                Console.WriteLine(value);
                this._Mode = value;
            }
        }

        /// <summary>
        /// Owns the physics simulator and the render loop whose Draw callback moves the sprites.
        /// </summary>
        private GameController PhysicsController { get; set; }
        /// <summary>
        /// Maps each geom to the sprite drawn for it. RenderLoop_Draw walks this map every frame,
        /// and GetSequence and CreateMovableStrand read base types back from the DNATypeGraphic
        /// contents.
        /// </summary>
        private Dictionary<Geom, Sprite> GeomGraphics { get; set; }
        /// <summary>
        /// Touch-drag picker. Picker_GeomContacted decides per stage which geoms it may take, and
        /// MoveToNextBinding drops its springs.
        /// </summary>
        private ContactPicker Picker { get; set; }
        /// <summary>
        /// Bonds currently joining two strands: first the outer-to-inner pairs from SetupChains,
        /// then the movable-to-new pairs that each PairDNA call rebuilds.
        /// </summary>
        private List<DNAPair> DNAPairs { get; set; }
        /// <summary>
        /// True while the movable strand is being carried toward the reader. OnCollision clears it
        /// when the link at CopyIndex hits the stopper, and PairDNA refuses to run while it is set.
        /// </summary>
        private bool ShouldContinueMovingDNAStrand;
        /// <summary>
        /// Set once every movable link has been pushed past Y 640; after that the strand timer only
        /// slides the strand left. Only ResetExperience clears it.
        /// </summary>
        private bool isVerticalCentered = false;
        private System.Media.SoundPlayer BreakPlayer { get; set; }
        /// <summary>
        /// Static bar; contact between it and the movable link at CopyIndex ends one move step.
        /// </summary>
        private Geom DNAReaderStopper;
        /// <summary>
        /// Sensor; contact between it and the last movable link starts replication.
        /// </summary>
        private Geom DNAReaderStarter;
        /// <summary>
        /// Index of the next movable link to pair. It starts at 17, the last link, and PairDNA
        /// lowers it by three per call: 17, 14, 11, 8, 5, 2, -1.
        /// </summary>
        public int CopyIndex = 17;
        /// <summary>
        /// Raised by the Mode setter. The constructor subscribes DNACopyControl_DNAModeChanged, so
        /// any code that sets Mode also triggers the matching physics step.
        /// </summary>
        public event EventHandler<DNAModeChangesEventArgs> DNAModeChanged;
        /// <summary>
        /// Outer strand of the starting double helix, collision category Cat1.
        /// </summary>
        Path DNABaseStrand;
        /// <summary>
        /// Inner strand bonded to the outer one (Cat2). The bottom-strand timer pushes it down and
        /// back up, and it supplies the base types for the movable strand.
        /// </summary>
        Path DNABaseCopyStrand;
        /// <summary>
        /// Strand built at Y 698 (Cat3) whose sprites stay off the canvas until PairDNA adds them
        /// three at a time.
        /// </summary>
        Path DNANewStrand;
        /// <summary>
        /// Copy of the inner strand that the user drags and the strand timer carries across the
        /// reader.
        /// </summary>
        Path MovableStrand;
        /// <summary>
        /// Gains one visible link per paired triplet; its first body stays static until the stage
        /// becomes FinishedReplication.
        /// </summary>
        Path PolyPeptideChain;
        /// <summary>
        /// Each timer ticks every 30 ms and stops itself on the first tick with nothing left to
        /// push.
        /// </summary>
        DispatcherTimer _movePolyChainTimer;
        DispatcherTimer _moveStrandTimer;
        DispatcherTimer _moveBottomStrandTimer;
        Body DNADropoffBody;

        /// <summary>
        /// Size and mass of one DNA link in simulation units, which equal display units at the 1:1
        /// ratio set in DNACopyControl_Loaded.
        /// </summary>
        float LinkWidth = 20;
        float LinkHeight = 47;
        float LinkMass = 1;

        /// <summary>
        /// Polypeptide links are square, 33 by 33.
        /// </summary>
        float PolyWidth = 33;
        float PolyHeight = 33;
        float PolyMass = 1;

        /// <summary>
        /// Image URIs for polypeptide links, filled from outside this class.
        /// CreatePolyChainGraphics pops one per node, so the last URI pushed becomes the first
        /// node, and a pop from an empty stack throws.
        /// </summary>
        public Stack<String> polyPeptideStack = new Stack<String>();

        /// <summary>
        /// Next polypeptide link to receive a sprite; AddNewNodeToPolypeptideChain advances it by
        /// one per node.
        /// </summary>
        int PolyPeptideChainIndex = 0;

        /// <summary>
        /// Carries the stage being entered and the stage being left.
        /// </summary>
        public class DNAModeChangesEventArgs : EventArgs
        {
            public Modes NewMode { get; set; }
            public Modes OldMode { get; set; }
            public DNAModeChangesEventArgs(Modes newMode, Modes oldMode)
            {
                this.NewMode = newMode;
                this.OldMode = oldMode;
            }
        }

        /// <summary>
        /// Builds the physics controller, picker, sound and timers but no bodies; the scene itself
        /// is created in DNACopyControl_Loaded, once the unit ratio is set.
        /// </summary>
        public DNACopyControl()
        {
            InitializeComponent();

            PhysicsController = new GameController();

            PhysicsController.Initialize(Vector2.Zero);

            // Draw copies body positions and rotations to sprites each frame; the Update handler
            // is empty.
            PhysicsController.RenderLoop.Draw += new RenderLoop.StepEventHandler(RenderLoop_Draw);
            PhysicsController.RenderLoop.Update += new RenderLoop.StepEventHandler(RenderLoop_Update);

            // Played once for each bond broken in BreakContactsAtPoint.
            BreakPlayer = new System.Media.SoundPlayer(@".\Resources\TingSine.wav");

            GeomGraphics = new Dictionary<Geom, Sprite>();
            DNAPairs = new List<DNAPair>();

            // The picker pulls grabbed geoms with springs of constant 800, and GeomContacted lets
            // this control refuse a grab depending on the stage.
            Picker = new ContactPicker(PhysicsController.Physics, PhysicsCanvas, true);
            Picker.DefaultSpringConstant = 800.0f;
            Picker.GeomContacted += new EventHandler<GeomEventArgs>(Picker_GeomContacted);

            this.Loaded += new RoutedEventHandler(DNACopyControl_Loaded);

            // Both new and moving contacts go to the break handler, so a finger swiped along the
            // helix breaks every bond it passes over.
            this.ContactDown += new ContactEventHandler(DNACopyControl_BreakContactHandler);
            this.ContactChanged += new ContactEventHandler(DNACopyControl_BreakContactHandler);
            _moveStrandTimer = new DispatcherTimer();
            _moveStrandTimer.Interval = TimeSpan.FromMilliseconds(30);
            _moveStrandTimer.Tick += new EventHandler(_moveStrandTimer_Tick);

            _movePolyChainTimer = new DispatcherTimer();
            _movePolyChainTimer.Interval = TimeSpan.FromMilliseconds(30);
            _movePolyChainTimer.Tick += new EventHandler(_movePolyChainTimer_Tick);

            _moveBottomStrandTimer = new DispatcherTimer();
            _moveBottomStrandTimer.Interval = TimeSpan.FromMilliseconds(30);
            _moveBottomStrandTimer.Tick += new EventHandler(_moveBottomStrandTimer_Tick);

            // Keeps all stage reactions in one handler, so they run no matter which method sets
            // Mode.
            DNAModeChanged += new EventHandler<DNAModeChangesEventArgs>(DNACopyControl_DNAModeChanged);

            // Raises no event, because _Mode already holds SplitDNA.
            this.Mode = Modes.SplitDNA;
            
        }

        /// <summary>
        /// Reacts to three of the five stages; SplitDNA and CreatingNewStrand have no branch here.
        /// </summary>
        void DNACopyControl_DNAModeChanged(object sender, DNAModeChangesEventArgs e)
        {
            if (e.NewMode == Modes.FinishedReplication)
            {
                // Releases the static anchor set in SetupBodyPhysicalPropertiesForPolyChain, so
                // the whole chain can move under the nudge impulses.
                PolyPeptideChain.Bodies[0].IsStatic = false;

            }
            else if (e.NewMode == Modes.WaitingForReplication) {
                // Collisions were switched off in CreateMovableStrand while the strand was hidden.
                // Turning them on and hooking OnCollision lets the stopper and starter detect the
                // dragged strand.
                EnableMoveableStrandCollisions();
                AttachCollisionEvents();
            }
            else if (e.NewMode == Modes.DNAReplication) {
                // Restores the strands' mass and restarts the bottom-strand timer, which now
                // pushes the inner strand back up.
                AnimateBottomStrandUp();
            }

        }

        /// <summary>
        /// Leaves Handled unset only for polypeptide links, in every stage, and for every geom
        /// during WaitingForReplication. In all other cases the picker receives the event with
        /// Handled set.
        /// </summary>
        void Picker_GeomContacted(object sender, GeomEventArgs e)
        {
            if ((this.Mode == Modes.SplitDNA) 
                || (this.Mode == Modes.DNAReplication)
                || (this.Mode == Modes.CreatingNewStrand) 
                || (this.Mode == Modes.FinishedReplication))
            {
                // The tag is set in CreatePolyChainGraphics when the link gets its sprite.
                if (e.Geom.Tag != null && e.Geom.Tag.ToString() == "PolyChain")
                {
                    return;
                }
                e.Handled = true;
            }
        }


        /// <summary>
        /// Bonds break only in the SplitDNA stage; once the last one breaks, the stage change stops
        /// any further breaking.
        /// </summary>
        void DNACopyControl_BreakContactHandler(object sender, ContactEventArgs e)
        {
            if (this.Mode == Modes.SplitDNA)
                if (BreakContactsAtPoint(e.GetPosition(PhysicsCanvas)))
                {
                    // Checked after every successful break, so only the contact that breaks the
                    // final bond moves the stage on and starts pushing the inner strand down.
                    if (WasDNACompletelySplit()) {
                        this.Mode = Modes.CreatingNewStrand;
                        AnimateBottomStrandDown();
                    }
                    // Marked handled only when a bond broke, so contacts that miss every bond pass
                    // on.
                    e.Handled = true;
                }
        }

        /// <summary>
        /// Each call adds one subscription per movable geom, and RemoveCollisionEvents takes one
        /// away. Both the WaitingForReplication handler and MoveToNextBinding call this method.
        /// </summary>
        private void AttachCollisionEvents()
        {
            foreach (Geom geom in MovableStrand.Geoms)
            {
                geom.OnCollision += OnCollision;
            }
        }

        private void RemoveCollisionEvents()
        {
            foreach (Geom geom in MovableStrand.Geoms)
            {
                geom.OnCollision -= OnCollision;
            }
        }
        

        /// <summary>
        /// True when every pair is broken, and also when the list is empty.
        /// </summary>
        private bool WasDNACompletelySplit()
        {
            foreach (DNAPair p in DNAPairs)
            {
                if (!p.Broken)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Breaks every unbroken pair whose bond point lies within 20 units of the contact, so one
        /// touch can break several neighbouring bonds. Returns whether any bond broke.
        /// </summary>
        private bool BreakContactsAtPoint(Point p)
        {
            bool successful = false;

            // At the 1:1 ratio this is the contact position unchanged.
            Vector2 CoreCentroid = ConvertUnits.ToSimUnits(p.X, p.Y);

            foreach (DNAPair pair in DNAPairs)
            {
                if (pair.Broken) continue;
                // Take the distance between the target and this body's
                // attachment points. 

                float d = Vector2.Distance(CoreCentroid, pair.BondPoint);

                if (d < ConvertUnits.ToSimUnits(20))
                {
                    // B2 is the second geom passed to the DNAPair constructor, which for the pairs
                    // built in SetupChains is the inner-strand link.
                    Sprite sprite = GeomGraphics[pair.B2];

                    // Lowers the body's Y by LinkHeight / 3, about 15.7 units, and recentres the
                    // sprite's origin at (10, 23.5) in place of the bottom-centre origin that
                    // unmirrored sprites start with.
                    pair.B2.Body.Position = new Vector2(pair.B2.Body.Position.X, pair.B2.Body.Position.Y - (LinkHeight / 3.0f));

                    sprite.Origin = new Vector2((LinkWidth /2.0f), (LinkHeight/2.0f));

                    // From now on the loop skips this pair, and it counts toward
                    // WasDNACompletelySplit.
                    pair.Break();

                    BreakPlayer.Play();

                    successful = true;
                }
            }

            return successful;
        }

        /// <summary>
        /// The ratio is set before setup because every position in setup passes through
        /// ConvertUnits. Many positions mix converted and raw numbers, which agree only at this 1:1
        /// ratio.
        /// </summary>
        private void DNACopyControl_Loaded(object sender, RoutedEventArgs e)
        {
            float displayWidth = (float)ActualWidth;
            float displayHeight = (float)ActualHeight;

            ConvertUnits.SetDisplayUnitToSimUnitRatio(1f);
            
            SetupSimulation();


        }

        private void RenderLoop_Update(TimeSpan elapsedTime)
        {
            
        }

        /// <summary>
        /// For every registered geom, the sprite takes the body position in display units and the
        /// body rotation turned from radians to degrees (57.29578 is 180/π). Sprites not yet on the
        /// canvas are updated too, so a sprite added later appears where its body already is.
        /// </summary>
        private void RenderLoop_Draw(TimeSpan elapsedTime)
        {
            Sprite sprite;
            Vector2 spritePos;
            foreach (Geom geom in GeomGraphics.Keys)
            {
                sprite = GeomGraphics[geom];
                spritePos = geom.Body.Position;

                spritePos = ConvertUnits.ToDisplayUnits(spritePos);
                sprite.Position = spritePos;
                sprite.Rotation = 57.29578f * geom.Body.Rotation;
            }
        }

        /// <summary>
        /// Bonds the next triplet of the movable strand to the new strand and starts the next
        /// slide. The first accepted call handles links 17, 16 and 15 and leaves CopyIndex at 14;
        /// six calls use up all eighteen links.
        /// </summary>
        public bool PairDNA()
        {
            
            // Returns false without changing anything while the strand is still moving or the
            // stage is not DNAReplication.
            if (ShouldContinueMovingDNAStrand || this.Mode != Modes.DNAReplication)
            {
                return false;
            }

            // Every call rebuilds all eighteen pairs from scratch, so the list loses the helix
            // pairs and those from earlier calls.
            DNAPairs.Clear();


            // Bounded by the inner strand's count; every chain comes from CreateChainPath with the
            // same length, so the counts match.
            for (int i = DNABaseCopyStrand.Bodies.Count-1; i >=0 ; i--)
            {
                MovableStrand.Bodies[i].ResetAllForces();
                DNANewStrand.Bodies[i].ResetAllForces();
            }

            // 17 - i turns the descending loop into links 0 to 17 in order, so DNAPairs[k] joins
            // movable link k to new link k. Each new link is first set 36 below its partner in Y
            // (for example 673 becomes 637). Every pair is typed A and T, whatever the sprites
            // show.
            for (int i = DNANewStrand.Bodies.Count - 1; i >= 0; i--)
            {
                float x = MovableStrand.Bodies[17 - i].Position.X;
                float y = MovableStrand.Bodies[17 - i].Position.Y - 36f;
                DNANewStrand.Bodies[17 - i].Position =  new Vector2(x,y);

                DNAPair pair = new DNAPair(this.PhysicsController.Physics, MovableStrand.Geoms[17 - i], DNANewStrand.Geoms[17 - i], DNAPair.DNABaseType.A, DNAPair.DNABaseType.T);
                DNAPairs.Add(pair);
            }

            // Puts the new-strand sprites at CopyIndex, CopyIndex - 1 and CopyIndex - 2 on the
            // canvas, and drops Cat6 from the matching movable links' masks so the reader bars no
            // longer stop those links.
            for (int i = 0; i < 3; i++)
            {
                Sprite sprite = GeomGraphics[DNANewStrand.Geoms[CopyIndex]];

                PhysicsCanvas.Children.Add(sprite);

                MovableStrand.Geoms[CopyIndex].CollidesWith = CollisionCategory.All & ~(CollisionCategory.Cat3 | CollisionCategory.Cat4 | CollisionCategory.Cat6);

                CopyIndex--;

            }

            // Breaks pairs 0 through CopyIndex, so only the links revealed so far stay bonded:
            // pairs 15 to 17 after the first call. After the sixth call CopyIndex is -1, so
            // nothing breaks and all eighteen stay.
            for (int i = CopyIndex; i >= 0; i--)
            {
                DNAPairs[i].Break();
            }

            // With the flag set, the strand timer carries the strand on until the link at the new
            // CopyIndex reaches the stopper.
            ShouldContinueMovingDNAStrand = true;
            MoveToNextBinding();

            return true;

            
        }

        /// <summary>
        /// Reads base types from movable links startIndex down to endIndex + 1, in that order; a
        /// start at or below the end gives an empty list. Each sprite must hold a DNATypeGraphic,
        /// as the ones made in CreateDNABodyGraphic do.
        /// </summary>
        public List<DNAPair.DNABaseType> GetSequence(int startIndex, int endIndex)
        {
            List<DNAPair.DNABaseType> baseTypes = new List<DNAPair.DNABaseType>();

            for (int i = startIndex; i > endIndex; i--)
            {
                Sprite sprite = GeomGraphics[MovableStrand.Geoms[i]];

                DNATypeGraphic dnaGraphic = sprite.Content as DNATypeGraphic;
                baseTypes.Add(dnaGraphic.DNAType);

                Console.WriteLine("Type: " + dnaGraphic.DNAType);
            }

            return baseTypes;
        }

        /// <summary>
        /// Gives the same result as GetSequence(CopyIndex, CopyIndex - 3): the triplet PairDNA will
        /// bond next, for example links 17, 16 and 15 before the first call.
        /// </summary>
        public List<DNAPair.DNABaseType> GetCurrentSequence()
        {
            int start = CopyIndex;
            int end = CopyIndex - 3;

            List<DNAPair.DNABaseType> baseTypes = new List<DNAPair.DNABaseType>();

            for (int i = start; i > end; i--)
            {
                Sprite sprite = GeomGraphics[MovableStrand.Geoms[i]];

                DNATypeGraphic dnaGraphic = sprite.Content as DNATypeGraphic;
                baseTypes.Add(dnaGraphic.DNAType);

                Console.WriteLine("Type: " + dnaGraphic.DNAType);
            }

            return baseTypes;
        }



        /// <summary>
        /// Clears the accumulated forces on the inner and new strands; positions are not touched.
        /// </summary>
        public void ResetNewDNAStrand()
        {
            foreach (Body body in this.DNABaseCopyStrand.Bodies)
            {
                body.ResetAllForces();
            }

            foreach (Body body in this.DNANewStrand.Bodies)
            {
                body.ResetAllForces();
            }
        }

        /// <summary>
        /// Subtracts 18 and 10 before converting; with the bar at (512, 619) the result is (494,
        /// 609).
        /// </summary>
        public Point GetCenterOfDNADropoff()
        {

            float x = ConvertUnits.ToDisplayUnits(this.DNADropoffBody.Position.X - 18);
            float y = ConvertUnits.ToDisplayUnits(this.DNADropoffBody.Position.Y - 10);

            return new Point(x,y);
        }

        /// <summary>
        /// CreateMovableStrand reads the inner strand's sprites, so SetupChains must run first. The
        /// reader bodies are built only here, so ResetExperience keeps them.
        /// </summary>
        private void SetupSimulation()
        {
            SetupChains();
            CreateMovableStrand();

            SetupDNAReader();
        }

        /// <summary>
        /// Tears down all four strands and the polypeptide chain, rebuilds them with new random
        /// bases and returns to SplitDNA. Only the strand timer is stopped here.
        /// </summary>
        public void ResetExperience() {


            if (_moveStrandTimer.IsEnabled) {
                _moveStrandTimer.Stop();
            }

            // Must come before the strands are replaced, since it walks the current MovableStrand.
            RemoveCollisionEvents();
            //Remove bases
            foreach (Geom geom in DNABaseStrand.Geoms)
            {
                Sprite sprite = GeomGraphics[geom];
                PhysicsCanvas.Children.Remove(sprite);
                PhysicsController.Physics.Remove(geom);
            }

            foreach (Body body in this.DNABaseStrand.Bodies)
            {
                this.PhysicsController.Physics.Remove(body);
            }

            foreach (Joint joint in this.DNABaseStrand.Joints)
            {
                this.PhysicsController.Physics.Remove(joint);
            }


            foreach (Spring spring in this.DNABaseStrand.Springs)
            {
                this.PhysicsController.Physics.Remove(spring);
            }

            //remove the base copy
            foreach (Geom geom in DNABaseCopyStrand.Geoms)
            {
                Sprite sprite = GeomGraphics[geom];
                PhysicsCanvas.Children.Remove(sprite);
                PhysicsController.Physics.Remove(geom);
            }

            foreach (Body body in this.DNABaseCopyStrand.Bodies)
            {
                this.PhysicsController.Physics.Remove(body);
            }

            foreach (Joint joint in this.DNABaseCopyStrand.Joints)
            {
                this.PhysicsController.Physics.Remove(joint);
            }


            foreach (Spring spring in this.DNABaseCopyStrand.Springs)
            {
                this.PhysicsController.Physics.Remove(spring);
            }

            // remove new created strand
            foreach (Geom geom in DNANewStrand.Geoms)
            {
                Sprite sprite = GeomGraphics[geom];
                PhysicsCanvas.Children.Remove(sprite);
                PhysicsController.Physics.Remove(geom);
            }

            foreach (Body body in this.DNANewStrand.Bodies)
            {
                this.PhysicsController.Physics.Remove(body);
            }

            foreach (Joint joint in this.DNANewStrand.Joints)
            {
                this.PhysicsController.Physics.Remove(joint);
            }


            foreach (Spring spring in this.DNANewStrand.Springs)
            {
                this.PhysicsController.Physics.Remove(spring);
            }

            //remove the movable
            foreach (Geom geom in MovableStrand.Geoms)
            {
                Sprite sprite = GeomGraphics[geom];
                PhysicsCanvas.Children.Remove(sprite);
                PhysicsController.Physics.Remove(geom);
            }

            foreach (Body body in this.MovableStrand.Bodies)
            {
                this.PhysicsController.Physics.Remove(body);
            }

            foreach (Joint joint in this.MovableStrand.Joints)
            {
                this.PhysicsController.Physics.Remove(joint);
            }


            foreach (Spring spring in this.MovableStrand.Springs)
            {
                this.PhysicsController.Physics.Remove(spring);
            }

            //remove the polypeptide chain
            foreach (Geom geom in this.PolyPeptideChain.Geoms)
            {
                // Polypeptide links get a sprite only as nodes are added, so the lookup is
                // guarded; every link's geom leaves the simulator.
                if (this.GeomGraphics.ContainsKey(geom))
                {
                    Sprite sprite = GeomGraphics[geom];
                    this.PhysicsCanvas.Children.Remove(sprite);
                }
                this.PhysicsController.Physics.Remove(geom);
            }

            foreach (Body body in this.PolyPeptideChain.Bodies)
            {
                this.PhysicsController.Physics.Remove(body);
            }

            foreach (Joint joint in this.PolyPeptideChain.Joints)
            {
                this.PhysicsController.Physics.Remove(joint);
            }


            foreach (Spring spring in this.PolyPeptideChain.Springs)
            {
                this.PhysicsController.Physics.Remove(spring);
            }



            // Restores the starting values that PairDNA, the reader logic and the strand timer
            // depend on.
            this.CopyIndex = 17;
            this.PolyPeptideChainIndex = 0;
            this.DNAPairs.Clear();
            // Rebuilt in the same order as SetupSimulation; the reader bodies from the first setup
            // stay in place.
            SetupChains();
            this.CreateMovableStrand();

            ShouldContinueMovingDNAStrand = false;
            isVerticalCentered = false;
            // Raises DNAModeChanged only if the stage was not already SplitDNA, and the handler
            // has no branch for it.
            this.Mode = Modes.SplitDNA;
        }

        /// <summary>
        /// Builds the reader from four static rectangles: two 348 by 20 bars stacked at X 512, plus
        /// the stopper at X 460 and the starter at X 672. Their sprites are registered in
        /// GeomGraphics, so Draw keeps them positioned.
        /// </summary>
        private void SetupDNAReader()
        {
            float width = 348f;
            float height = 20;
            float mass = 100;

            Body body = FarseerGames.FarseerPhysics.Factories.BodyFactory.Instance.CreateRectangleBody(this.PhysicsController.Physics,
                width,
                height,
                mass);
            Geom geom = FarseerGames.FarseerPhysics.Factories.GeomFactory.Instance.CreateRectangleGeom(this.PhysicsController.Physics,
                body,
                width,
                height);

            DNADropoffBody = body;
            Geom dropoffGeom = geom;

            body.IsStatic = true;


            Rectangle myRectangle = ShapeFactory.CreateRectangle(width, height, Colors.White, Colors.Black, 2);

            Sprite coreSprite = new Sprite(myRectangle);
            coreSprite.Origin = new Vector2((width / 2.0f), (height / 2.0f));

            GeomGraphics[geom] = coreSprite;

            // Dropoff bar centre at (512, 619); GetCenterOfDNADropoff reads this body.
            body.Position = new Vector2(ConvertUnits.ToSimUnits(512), ConvertUnits.ToSimUnits(619));


            body = FarseerGames.FarseerPhysics.Factories.BodyFactory.Instance.CreateRectangleBody(this.PhysicsController.Physics,
            width,
            height,
            mass);
            geom = FarseerGames.FarseerPhysics.Factories.GeomFactory.Instance.CreateRectangleGeom(this.PhysicsController.Physics,
                body,
                width,
                height);

            body.IsStatic = true;


            myRectangle = ShapeFactory.CreateRectangle(width, height, Colors.Red, Colors.Black, 2);

            coreSprite = new Sprite(myRectangle);
            coreSprite.Origin = new Vector2((width / 2.0f), (height / 2.0f));

            GeomGraphics[geom] = coreSprite;

            // Second bar at Y 630 + (20 + 75) = 725.
            body.Position = new Vector2(ConvertUnits.ToSimUnits(512), ConvertUnits.ToSimUnits(630 + (LinkWidth + 75)));

            // Stopper and starter are 13 wide and 47 + 25 = 72 tall.
            width = 13f;
            height = LinkHeight + 25f;
            mass = 100;

            body = FarseerGames.FarseerPhysics.Factories.BodyFactory.Instance.CreateRectangleBody(this.PhysicsController.Physics,
             width,
             height,
             mass);
            DNAReaderStopper = FarseerGames.FarseerPhysics.Factories.GeomFactory.Instance.CreateRectangleGeom(this.PhysicsController.Physics,
                body,
                width,
                height);

            body.IsStatic = true;


            myRectangle = ShapeFactory.CreateRectangle(width, height, Colors.Yellow, Colors.Yellow, 2);

            coreSprite = new Sprite(myRectangle);
            coreSprite.Origin = new Vector2((width / 2.0f), (height / 2.0f));

            GeomGraphics[DNAReaderStopper] = coreSprite;

            // Stopper at (460, 669); 622 + 47 gives the Y.
            body.Position = new Vector2(ConvertUnits.ToSimUnits(460), ConvertUnits.ToSimUnits(622 + LinkHeight));
            body.Rotation = MathHelper.ToRadians(180);
            body.IsStatic = true;


            width = 13f;
            height = LinkHeight + 25f;
            mass = 100;

            body = FarseerGames.FarseerPhysics.Factories.BodyFactory.Instance.CreateRectangleBody(this.PhysicsController.Physics,
                 width,
                 height,
                 mass);
            DNAReaderStarter = FarseerGames.FarseerPhysics.Factories.GeomFactory.Instance.CreateRectangleGeom(this.PhysicsController.Physics,
                body,
                width,
                height);

            body.IsStatic = true;


            myRectangle = ShapeFactory.CreateRectangle(width, height, Colors.LightCyan, Colors.LightCyan, 2);

            coreSprite = new Sprite(myRectangle);
            coreSprite.Origin = new Vector2((width / 2.0f), (height / 2.0f));

            GeomGraphics[DNAReaderStarter] = coreSprite;
            
            // Starter at (672, 669), 212 units right of the stopper.
            body.Position = new Vector2(ConvertUnits.ToSimUnits(672), ConvertUnits.ToSimUnits(622 + LinkHeight));
            body.Rotation = MathHelper.ToRadians(180);
            body.IsStatic = true;

            // The bars are Cat5 and the stopper and starter are Cat6, and all four collide only
            // with Cat1. PairDNA removes Cat6 from a movable link's mask once its triplet is
            // bonded.
            dropoffGeom.CollisionCategories = CollisionCategory.Cat5;
            geom.CollisionCategories = CollisionCategory.Cat5;
            DNAReaderStopper.CollisionCategories = CollisionCategory.Cat6;
            DNAReaderStarter.CollisionCategories = CollisionCategory.Cat6;

            dropoffGeom.CollidesWith = CollisionCategory.Cat1;
            geom.CollidesWith = CollisionCategory.Cat1;
            DNAReaderStopper.CollidesWith = CollisionCategory.Cat1;
            DNAReaderStarter.CollidesWith = CollisionCategory.Cat1;

            // As a sensor, the starter reports contact to OnCollision without pushing the strand
            // back.
            DNAReaderStarter.IsSensor = true;

        }

        /// <summary>
        /// Builds a closed ring track: 37 points at 10° steps on radius 300 around (512, 384),
        /// where the 37th point at 360° repeats the first. Each link gets a plain white rectangle
        /// sprite.
        /// </summary>
        private void SetupNucleus()
        {
            Vertices strandVertices = new Vertices();

            float angleInterval = 10.0f * (float)(Math.PI / 180.0f);

            for (int i = 0; i < 37; i++)
            {
                Vector2 point = new Vector2((float)Math.Cos((angleInterval * i)), (float)Math.Sin((angleInterval * i))) * 300f + new Vector2(512f,384f);
                strandVertices.Add(point);
            }

            Path strandPath = ComplexFactory.Instance.CreateTrack(this.PhysicsController.Physics, strandVertices, LinkWidth, LinkHeight, LinkMass, true, 1, LinkType.DoubleChain);

            CreateChainGraphics(strandPath);
        }

        /// <summary>
        /// Builds two static concave semicircles of radius (500 − 10) / 2 = 245, turned −90° and
        /// +90°, with body1 at (340, 325) and body2 at (705, 325). Red marker squares are drawn
        /// once at their world vertices. The markers are not in GeomGraphics, so Draw never moves
        /// them.
        /// </summary>
        private void SetupMovableNucleus()
        {
            float width = 500;
            float height = 500;
            float x = 330;
            float y = 75;

            Body body1;
            Geom geom1;

            Body body2;
            Geom geom2;

            float radius = (Math.Min(width, height) - 10.0f) / 2.0f;
            Vertices myDecompositionCircle = CircleBounds.CreateConcaveSemiCircle(radius,64);

            body1 = BodyFactory.Instance.CreatePolygonBody(this.PhysicsController.Physics, myDecompositionCircle, 1);
            body1.IsStatic = true;
            body1.Rotation = MathHelper.ToRadians(-90);
            body1.Position = new Vector2(ConvertUnits.ToSimUnits(x) + (width - radius * 2), ConvertUnits.ToSimUnits(y) + height / 2.0f);

            geom1 = GeomFactory.Instance.CreatePolygonGeom(this.PhysicsController.Physics, body1, myDecompositionCircle, 1);
            geom1.Tag = "DoNotAcceptContacts";

            foreach (var pt in geom1.WorldVertices)
            {
                Rectangle myRectangle = ShapeFactory.CreateRectangle(5,5, Colors.Red, Colors.Red, 1);

                Sprite coreSprite = new Sprite(myRectangle);
                coreSprite.Origin = new Vector2(1, 1);

                coreSprite.Position = pt;
                this.PhysicsCanvas.Children.Add(coreSprite); 
                
            }
            

            body2 = BodyFactory.Instance.CreatePolygonBody(this.PhysicsController.Physics, myDecompositionCircle, 1);
            body2.IsStatic = true;
            body2.Rotation = MathHelper.ToRadians(90);
            body2.Position = new Vector2(ConvertUnits.ToSimUnits(x) + (width + 120 - radius), ConvertUnits.ToSimUnits(y) + height / 2.0f);

            geom2 = GeomFactory.Instance.CreatePolygonGeom(this.PhysicsController.Physics, body2, myDecompositionCircle, 5);
            
            foreach (var pt in geom2.WorldVertices)
            {
                Rectangle myRectangle = ShapeFactory.CreateRectangle(2,2, Colors.Red, Colors.Red, 1);

                Sprite coreSprite = new Sprite(myRectangle);
                coreSprite.Origin = new Vector2(1, 1);

                coreSprite.Position = pt;
                this.PhysicsCanvas.Children.Add(coreSprite);

            }

            // Cat4 geoms collide only with Cat1, and the inner and movable strands leave Cat4 out
            // of their masks.
            geom1.CollisionCategories = CollisionCategory.Cat4;
            geom2.CollisionCategories = CollisionCategory.Cat4;

            geom1.CollidesWith = CollisionCategory.Cat1;
            geom2.CollidesWith = CollisionCategory.Cat1;


        }

        /// <summary>
        /// Pushes inner-strand links with impulses of 20 each tick: down until Y 380 in
        /// CreatingNewStrand (the strand starts at 348), back up to 355 in DNAReplication. On the
        /// first tick where no link needed a push, it stops and begins the next step. In any other
        /// stage nothing is pushed and the timer does not stop itself.
        /// </summary>
        private void _moveBottomStrandTimer_Tick(object sender, EventArgs e)
        {

            bool moving = false;

            foreach (Geom geom in this.DNABaseCopyStrand.Geoms) {

                if (this.Mode == Modes.CreatingNewStrand)
                {

                    if (geom.Body.Position.Y < 380)
                    {
                        geom.Body.ApplyImpulse(new Vector2(0, 20));
                        moving = true;
                    }
                    
                }
                else if (this.Mode == Modes.DNAReplication)
                {
                    if (geom.Body.Position.Y > 355)
                    {
                        geom.Body.ApplyImpulse(new Vector2(0, -20));
                        moving = true;

                    }
                }
            }

            if (!moving) {
                
                // The move down is done: the copy appears and the helix fades. The fade's
                // completion switches the stage to WaitingForReplication.
                if (this.Mode == Modes.CreatingNewStrand) {
                    _moveBottomStrandTimer.Stop();
                    ShowMovableStrand();
                    FadeOutDNAStrand();
                }
                else if (this.Mode == Modes.DNAReplication)
                {
                    // The strand is back near its starting height, so the helix returns to full
                    // opacity.
                    _moveBottomStrandTimer.Stop();
                    FadeInDNAStrand();
                    
                }
            }
        }

        /// <summary>
        /// Fades each outer/inner sprite pair to 30% over 1 s, starting 10 ms apart, so index 17
        /// starts at 170 ms. One animation object drives both sprites of a pair.
        /// </summary>
        private void FadeOutDNAStrand()
        {

            for (int i = 0; i < DNABaseStrand.Geoms.Count; i++)
            {

                Sprite sprite = GeomGraphics[DNABaseStrand.Geoms[i]];
                Sprite spriteCopy = GeomGraphics[DNABaseCopyStrand.Geoms[i]];

                DoubleAnimation doubleAnimation = new DoubleAnimation();
                doubleAnimation.From = 1;
                doubleAnimation.To = 0.3;

                doubleAnimation.DecelerationRatio = 1;
                doubleAnimation.Duration = TimeSpan.FromSeconds(1.0);

                doubleAnimation.BeginTime = TimeSpan.FromMilliseconds(10 * i);

                // Can run more than once. Repeats set the same mass and the same stage, and Mode
                // raises its event only on the first change, which switches on the movable
                // strand's collisions.
                doubleAnimation.Completed += delegate
                {

                    DisableDNAMovement();
                    this.Mode = Modes.WaitingForReplication;

                };

                sprite.BeginAnimation(UIElement.OpacityProperty, doubleAnimation);
                spriteCopy.BeginAnimation(UIElement.OpacityProperty, doubleAnimation);

            }
        }

        /// <summary>
        /// Reverses FadeOutDNAStrand, from 30% back to full opacity with the same 10 ms stagger,
        /// and with no completion handler.
        /// </summary>
        private void FadeInDNAStrand()
        {

            for (int i = 0; i < DNABaseStrand.Geoms.Count; i++)
            {

                Sprite sprite = GeomGraphics[DNABaseStrand.Geoms[i]];
                Sprite spriteCopy = GeomGraphics[DNABaseCopyStrand.Geoms[i]];

                DoubleAnimation doubleAnimation = new DoubleAnimation();
                doubleAnimation.From = 0.3;
                doubleAnimation.To = 1;

                doubleAnimation.DecelerationRatio = 1;
                doubleAnimation.Duration = TimeSpan.FromSeconds(1.0);

                doubleAnimation.BeginTime = TimeSpan.FromMilliseconds(10 * i);

                sprite.BeginAnimation(UIElement.OpacityProperty, doubleAnimation);
                spriteCopy.BeginAnimation(UIElement.OpacityProperty, doubleAnimation);

            }
        }

        /// <summary>
        /// The inner strand still has the 1.2 mass set in SetupBodyPhysicalProperties at this
        /// point, so the impulses move it.
        /// </summary>
        private void AnimateBottomStrandDown()
        {
            _moveBottomStrandTimer.Start();
        }

        /// <summary>
        /// Mass must come back first: an impulse of 20 changes velocity by about 16.7 at mass 1.2,
        /// but by only 0.0004 at 50000.
        /// </summary>
        private void AnimateBottomStrandUp()
        {

            EnableDNAMovement();
            _moveBottomStrandTimer.Start();
        }

        /// <summary>
        /// Fades each movable sprite from 0 to 1 over 1 s, starting 22 ms apart, and makes each
        /// body dynamic so it can be dragged and pushed.
        /// </summary>
        private void ShowMovableStrand()
        {

            for (int i = 0; i < MovableStrand.Geoms.Count; i++)
            {

                Sprite sprite = GeomGraphics[MovableStrand.Geoms[i]];

                DoubleAnimation doubleAnimation = new DoubleAnimation();
                doubleAnimation.From = 0;
                doubleAnimation.To = 1;

                doubleAnimation.DecelerationRatio = 1;
                doubleAnimation.Duration = TimeSpan.FromSeconds(1.0);

                doubleAnimation.BeginTime = TimeSpan.FromMilliseconds(22 * i);

                sprite.BeginAnimation(UIElement.OpacityProperty, doubleAnimation);
                MovableStrand.Bodies[i].IsStatic = false;
            }
        }

        /// <summary>
        /// Builds the draggable copy at (680, 340), just above the inner strand at 348. Each link
        /// takes the inner link's base type, with None shown as U. The strand stays invisible and
        /// non-colliding until later stages.
        /// </summary>
        public void CreateMovableStrand()
        {
            MovableStrand = CreateChainPath(
                new Vector2(ConvertUnits.ToSimUnits(680), 340), 1, true);

            for (int i = 0; i < MovableStrand.Geoms.Count; i++)
            {
                Sprite sprite = GeomGraphics[DNABaseCopyStrand.Geoms[i]];
                DNATypeGraphic graphic = sprite.Content as DNATypeGraphic;

                // Stays off until the WaitingForReplication handler turns collisions on.
                MovableStrand.Geoms[i].CollisionEnabled = false;
                // Same mask as the inner strand; PairDNA later also removes Cat6 link by link.
                MovableStrand.Geoms[i].CollidesWith = CollisionCategory.All & ~(CollisionCategory.Cat3 | CollisionCategory.Cat4);
                MovableStrand.Geoms[i].CollisionCategories = CollisionCategory.Cat2;



                if (graphic.DNAType == DNAPair.DNABaseType.None)
                {
                    CreateDNABodyGraphic(MovableStrand.Geoms[i], DNAPair.DNABaseType.U, true, false);
                }
                else
                {
                    CreateDNABodyGraphic(MovableStrand.Geoms[i], graphic.DNAType, true, false);
                }

                // Hidden until ShowMovableStrand. The origin is recentred in place of the
                // bottom-centre origin that CreateDNABodyGraphic gives unmirrored sprites.
                GeomGraphics[MovableStrand.Geoms[i]].Opacity = 0;
                GeomGraphics[MovableStrand.Geoms[i]].Origin = new Vector2((LinkWidth / 2.0f), (LinkHeight / 2.0f));

            }
        }

        private void EnableMoveableStrandCollisions()
        {
            foreach (Geom geom in MovableStrand.Geoms)
            {
                geom.CollisionEnabled = true;
            }
        }

        /// <summary>
        /// Creates one link-sized rectangle body and geom in the simulator, registers and shows a
        /// white sprite for the geom, and returns the body.
        /// </summary>
        private Body CreateRNABody()
        {
            Body body = FarseerGames.FarseerPhysics.Factories.BodyFactory.Instance.CreateRectangleBody(this.PhysicsController.Physics,
                LinkWidth,
                LinkHeight,
                LinkMass);
            Geom geom = FarseerGames.FarseerPhysics.Factories.GeomFactory.Instance.CreateRectangleGeom(this.PhysicsController.Physics,
                body,
                LinkWidth,
                LinkHeight);

            Rectangle myRectangle = ShapeFactory.CreateRectangle(LinkWidth, LinkHeight, Colors.White, Colors.Black, 2);

            Sprite coreSprite = new Sprite(myRectangle);
            coreSprite.Origin = new Vector2((LinkWidth / 2.0f), (LinkHeight / 2.0f));

            GeomGraphics[geom] = coreSprite;
            this.PhysicsCanvas.Children.Add(coreSprite);

            return body;

        }

        /// <summary>
        /// Creates the polypeptide chain and three DNA strands and bonds outer to inner links with
        /// random complementary base types. The strands are joined index by index, so all three
        /// must have equal link counts.
        /// </summary>
        private void SetupChains()
        {
            // Runs from (410, 610) to (280, 395), a length of about 251 units.
            PolyPeptideChain = CreatePolyChainPath(
           new Vector2(ConvertUnits.ToSimUnits(410), ConvertUnits.ToSimUnits(610)), 5, true);
           
            // Each strand runs 360 units left from X 680, at Y 290 (outer), 348 (inner) and 698
            // (new).
            Path outerPath = CreateChainPath(
                new Vector2(ConvertUnits.ToSimUnits(680), 290), 2, true);

            Path innerPath = CreateChainPath(
               new Vector2(ConvertUnits.ToSimUnits(680), 348), 2, true);

            Path newPath = CreateChainPath(
                new Vector2(ConvertUnits.ToSimUnits(680), 698), 3, true);
              
          
            DNABaseStrand = outerPath;
            DNABaseCopyStrand = innerPath;
            DNANewStrand = newPath;

            Random random = new Random();
            for (int i = 0; i < outerPath.Geoms.Count; i++)
            {
                Geom geom_outer = outerPath.Geoms[i];
                Geom geom_inner = innerPath.Geoms[i];
                Geom geom_new = newPath.Geoms[i];

                // Outer links collide with everything, inner links with everything except Cat3 and
                // Cat4, and new links with nothing, so the new strand is held only by its joints
                // and pairs.
                geom_outer.CollisionCategories = CollisionCategory.Cat1;
                geom_inner.CollisionCategories = CollisionCategory.Cat2;
                geom_new.CollisionCategories = CollisionCategory.Cat3;

                geom_outer.CollidesWith = CollisionCategory.All;
                geom_inner.CollidesWith = CollisionCategory.All & ~(CollisionCategory.Cat3 | CollisionCategory.Cat4);
                geom_new.CollidesWith = CollisionCategory.None;
                
                // Turns off collision for polypeptide links 0 to 7 inside the strand loop, so the
                // polypeptide chain needs at least eight links.
                if (i <= 7)
                {
                    PolyPeptideChain.Geoms[i].CollisionEnabled = false;
                }

                DNAPair.DNABaseType pairType = (DNAPair.DNABaseType)random.Next(4);
                // Pairs values 0 with 2 and 1 with 3: a value plus 2 above 3 wraps down by 2, so 3
                // gives 1 and 1 gives 3.
                DNAPair.DNABaseType otherPairType = (int)pairType + 2 > 3 ? (DNAPair.DNABaseType)((int)pairType - 2) : (DNAPair.DNABaseType)((int)pairType + 2);

                DNAPair pair = new DNAPair(this.PhysicsController.Physics, geom_outer, geom_inner, pairType, otherPairType);
                DNAPairs.Add(pair);


                // Outer sprites are mirrored and shown, and inner sprites are unmirrored and
                // shown. New-strand sprites are mirrored with the outer type and stay off the
                // canvas until PairDNA adds them.
                CreateDNABodyGraphic(geom_outer, pairType, true, true);
                CreateDNABodyGraphic(geom_inner, otherPairType, true,false);
                CreateDNABodyGraphic(geom_new,pairType,false,true);

            }

            
            
           
        }
        /// <summary>
        /// Fades the bonded links, requests a receptor for the triplet just paired, then gives the
        /// next polypeptide link its sprite. OnCollision calls this at every stop after the first
        /// pairing, and the strand timer calls it once more after the last.
        /// </summary>
        public void AddNewNodeToPolypeptideChain()
        {
            RemoveTRNAFromStrand();
            AddNewTRNA();

            CreatePolyChainGraphics(PolyPeptideChainIndex);

            PolyPeptideChainIndex++;

        }

        private void AddNewTRNA() {

            // Reads links CopyIndex + 3 down to CopyIndex + 1, the triplet PairDNA bonded last:
            // 17, 16 and 15 at CopyIndex 14, or 2, 1 and 0 at -1.
            List<DNAPair.DNABaseType> bases = this.GetSequence(CopyIndex+3, CopyIndex);

            // The casts throw unless this control sits in a Grid whose parent is a Nucleus.
            Grid parent = (Grid)this.Parent;
            Nucleus nucleus = (Nucleus)parent.Parent;

            nucleus.CreateSingleDNAReceptor(bases);
        }

        /// <summary>
        /// Fades three new-strand and movable links from 1 to 0 over 1 s. The fades lag two
        /// triplets behind the pairing, and at CopyIndex 14 nothing fades.
        /// </summary>
        private void RemoveTRNAFromStrand() 
        {

            for (int i = 0; i < 3; i++)
            {
                DoubleAnimation animation = new DoubleAnimation();
                animation.From = 1.0f;
                animation.To = 0f;
                animation.Duration = TimeSpan.FromSeconds(1.0f);
                animation.DecelerationRatio = 1;

                // For CopyIndex from 1 to 13 the fade covers CopyIndex + 6 down to CopyIndex + 4:
                // 11 gives 17, 16, 15; 8 gives 14, 13, 12; 2 gives 8, 7, 6.
                if (this.CopyIndex < 14 && this.CopyIndex > 0)
                {
                    GeomGraphics[DNANewStrand.Geoms[this.CopyIndex - i + 6]].BeginAnimation(UIElement.OpacityProperty,animation);
                    GeomGraphics[MovableStrand.Geoms[this.CopyIndex - i + 6]].BeginAnimation(UIElement.OpacityProperty, animation);
                }
                else if (this.CopyIndex < 1)
                {
                    // At CopyIndex -1 both remaining triplets fade together: 5, 4, 3 and 2, 1, 0.
                    GeomGraphics[DNANewStrand.Geoms[this.CopyIndex - i + 6]].BeginAnimation(UIElement.OpacityProperty, animation);
                    GeomGraphics[MovableStrand.Geoms[this.CopyIndex - i + 6]].BeginAnimation(UIElement.OpacityProperty, animation);

                    GeomGraphics[DNANewStrand.Geoms[this.CopyIndex - i + 3]].BeginAnimation(UIElement.OpacityProperty, animation);
                    GeomGraphics[MovableStrand.Geoms[this.CopyIndex - i + 3]].BeginAnimation(UIElement.OpacityProperty, animation);
                }

            }
        }

        /// <summary>
        /// Unlike the guarded loop in ResetExperience, this looks up a sprite for every polypeptide
        /// link, so each link must already have one or the dictionary lookup throws.
        /// </summary>
        private void RemovePreviousPolyChain() 
        {
            foreach (Geom geom in this.PolyPeptideChain.Geoms)
            {
                Sprite sprite = GeomGraphics[geom];
                PhysicsCanvas.Children.Remove(sprite);
                PhysicsController.Physics.Remove(geom);
            }

            foreach (Body body in this.PolyPeptideChain.Bodies)
            {
                this.PhysicsController.Physics.Remove(body);
            }

            foreach (Joint joint in this.PolyPeptideChain.Joints)
            {
                this.PhysicsController.Physics.Remove(joint);
            }


            foreach (Spring spring in this.PolyPeptideChain.Springs)
            {
                this.PhysicsController.Physics.Remove(spring);
            }
        }
        /// <summary>
        /// Builds a jointed double chain that the rest of the class indexes as links 0 to 17.
        /// ComplexFactory is a shared singleton, so its spring and damping constants are set on
        /// every call. With addToSimulator the chain runs left from start; otherwise it runs right
        /// and is built without the simulator, though the springs and joints added afterwards are
        /// created in it either way.
        /// </summary>
        private Path CreateChainPath(Vector2 start, int collisionCategory, bool addToSimulator)
        {

            float w = ConvertUnits.ToSimUnits(LinkWidth);
            float h = ConvertUnits.ToSimUnits(LinkHeight);

            ComplexFactory.Instance.SpringConstant = 1f;
            ComplexFactory.Instance.DampingConstant = 100f;

            Path path;

            if (addToSimulator)
            {
                path = ComplexFactory.Instance.CreateDoubleChain(this.PhysicsController.Physics, start, start - new Vector2(360, 0), w, h, 1f, collisionCategory, LinkType.DoubleChain);
            }
            else
            {
                path = ComplexFactory.Instance.CreateDoubleChain(
                    start, start + new Vector2(360, 0), w, h, 1f, true, false, collisionCategory,  LinkType.DoubleChain);
            }

            AddAngleJoints(path);
            AddSliderJoints(path);

            SetupBodyPhysicalProperties(path.Bodies);

            return path;
        }

        /// <summary>
        /// Same pattern with 33-unit square links: angle springs but no slider joints, and the
        /// first body anchored.
        /// </summary>
        private Path CreatePolyChainPath(Vector2 start, int collisionCategory, bool addToSimulator)
        {
            float w = ConvertUnits.ToSimUnits(PolyWidth);
            float h = ConvertUnits.ToSimUnits(PolyHeight);

            ComplexFactory.Instance.SpringConstant = 1f;
            ComplexFactory.Instance.DampingConstant = 100f;

            Path path;

            if (addToSimulator)
            {
                path = ComplexFactory.Instance.CreateDoubleChain(this.PhysicsController.Physics, start, start + new Vector2(-130, -215), w, h, 1f, collisionCategory, LinkType.DoubleChain);
            }
            else
            {
                path = ComplexFactory.Instance.CreateDoubleChain(
                    start, start + new Vector2(360, 0), w, h, 1f, false, false, collisionCategory, LinkType.DoubleChain);
            }

            AddAngleJoints(path);

            SetupBodyPhysicalPropertiesForPolyChain(path.Bodies);

            return path;
        }

        /// <summary>
        /// Joins each pair of neighbouring bodies with a slider joint anchored at (20, 47) on both,
        /// which keeps the anchor distance between 10 and 23; n bodies get n − 1 joints.
        /// </summary>
        private void AddSliderJoints(Path path)
        {
            for (int i = 0; i < path.Bodies.Count - 1; i++)
            {
                Body bOne = path.Bodies[i];
                Body bTwo = path.Bodies[i + 1];
                JointFactory.Instance.CreateSliderJoint(this.PhysicsController.Physics, bOne, new Vector2(LinkWidth, LinkHeight), bTwo, new Vector2(LinkWidth, LinkHeight), 10, 23);
                
            }
        }

        /// <summary>
        /// One fixed-angle spring per body, constant 150 and damping 20, pulling each link back
        /// toward its set angle.
        /// </summary>
        private void AddAngleJoints(Path path)
        {
            for (int i = 0; i < path.Bodies.Count; i++)
            {
                Body bOne = path.Bodies[i];
                SpringFactory.Instance.CreateFixedAngleSpring(this.PhysicsController.Physics, bOne, 150, 20);
            }
        }

        /// <summary>
        /// Mass 1.2 is also the value EnableDNAMovement restores after DisableDNAMovement.
        /// </summary>
        private void SetupBodyPhysicalProperties(BodyList bodyList)
        {
            foreach (Body body in bodyList)
            {
                body.LinearDragCoefficient = 4f;
                body.RotationalDragCoefficient = 100f;
                body.Mass = 1.2f;
            }
        }

        /// <summary>
        /// Only the first body is static; it anchors the chain until the FinishedReplication stage
        /// releases it.
        /// </summary>
        private void SetupBodyPhysicalPropertiesForPolyChain(BodyList bodyList)
        {
            bool isFirst = true;
            foreach (Body body in bodyList)
            {
                if (isFirst)
                {
                    body.IsStatic = true;
                    isFirst = false;
                }

                body.LinearDragCoefficient = 4f;
                body.RotationalDragCoefficient = 100f;
                body.Mass = 1.2f;
            }
        }

        /// <summary>
        /// Creates a sprite only for a geom that has none, so a second call for the same geom keeps
        /// the first base type. Each known type loads its own image, with a separate image file
        /// when mirrored; any other type gets a plain white rectangle.
        /// </summary>
        private void CreateDNABodyGraphic(Geom geom, DNAPair.DNABaseType dnaType, bool addToSimulator, bool isMirrored)
        {
            
            if (!GeomGraphics.Keys.Contains(geom))
            {
                Image myImage = new Image();
                DNATypeGraphic dnaGraphic = new DNATypeGraphic();

                switch (dnaType)
                {
                    case DNAPair.DNABaseType.T:
                        if (!isMirrored)
                        {
                            myImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@".\Resources\Images\bar_t.png", UriKind.RelativeOrAbsolute));
                            

                        }
                        else
                        {
                            myImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@".\Resources\Images\bar_tf.png", UriKind.RelativeOrAbsolute));
                 
                        }

                        dnaGraphic.Content = myImage;
                        break;
                    case DNAPair.DNABaseType.G:
                        
                        if (!isMirrored)
                        {
                            myImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@".\Resources\Images\bar_g.png", UriKind.RelativeOrAbsolute));
                           

                        }
                        else
                        {
                            myImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@".\Resources\Images\bar_gf.png", UriKind.RelativeOrAbsolute));
                           
                        }
                        
                        dnaGraphic.Content = myImage;

                        break;
                    case DNAPair.DNABaseType.C:
                        
                        if (!isMirrored)
                        {
                            myImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@".\Resources\Images\bar_c.png", UriKind.RelativeOrAbsolute));
                            

                        }
                        else
                        {
                            myImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@".\Resources\Images\bar_cf.png", UriKind.RelativeOrAbsolute));
                          
                        }
                        
                        dnaGraphic.Content = myImage;
                        break;
                    case DNAPair.DNABaseType.A:
                        
                        if (!isMirrored)
                        {
                            myImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@".\Resources\Images\bar_a.png", UriKind.RelativeOrAbsolute));
                           

                        }
                        else
                        {
                            myImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@".\Resources\Images\bar_af.png", UriKind.RelativeOrAbsolute));
                       

                        }
                        
                        dnaGraphic.Content = myImage;
                        break;
                    case DNAPair.DNABaseType.U:

                        if (!isMirrored)
                        {
                            myImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@".\Resources\Images\bar_u.png", UriKind.RelativeOrAbsolute));
                            

                        }
                        else
                        {
                            myImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@".\Resources\Images\bar_uf.png", UriKind.RelativeOrAbsolute));
                  

                        }
                        
                        dnaGraphic.Content = myImage;
                        break;
                    default:
                        dnaGraphic.Content = ShapeFactory.CreateRectangle(LinkWidth, LinkHeight, Colors.White, Colors.Black, 2);
                        break;
                }

                // Stored on the graphic so GetSequence and CreateMovableStrand can read the type
                // back from the sprite.
                dnaGraphic.DNAType = dnaType;

                Sprite sprite = new Sprite(dnaGraphic);
                // Mirrored sprites pivot at their centre, unmirrored ones at bottom-centre (10,
                // 47); BreakContactsAtPoint and CreateMovableStrand later recentre unmirrored
                // ones.
                if (isMirrored)
                {
                    sprite.Origin = new Vector2((LinkWidth / 2.0f), (LinkHeight / 2.0f));
                }
                else
                {
                    sprite.Origin = new Vector2((LinkWidth / 2.0f), (LinkHeight));
                }

                GeomGraphics[geom] = sprite;

                // The flag only decides whether the sprite goes on the canvas now; PairDNA adds
                // the hidden new-strand sprites later.
                if (addToSimulator)
                {
                    PhysicsCanvas.Children.Add(sprite);
                }
                
            }
            
        }

        /// <summary>
        /// Gives each geom without a sprite a white link-sized rectangle, centred, and shows it.
        /// </summary>
        private void CreateChainGraphics(Path path)
        {

            foreach (Geom geom in path.Geoms)
            {
                if (!GeomGraphics.Keys.Contains(geom))
                {
                    Rectangle myRectangle = ShapeFactory.CreateRectangle(LinkWidth, LinkHeight, Colors.White, Colors.Black, 2);

                    Sprite coreSprite = new Sprite(myRectangle);
                    coreSprite.Origin = new Vector2((LinkWidth / 2), (LinkHeight / 2));

                    GeomGraphics[geom] = coreSprite;
                    this.PhysicsCanvas.Children.Add(coreSprite);
                }
            }
        }
        private void CreatePolyChainGraphics(int index)
        {
            // An index past the last link returns before popping, so the stack is left as it was.
            if (index >= this.PolyPeptideChain.Geoms.Count) return;

            Geom geom = this.PolyPeptideChain.Geoms[index];

            if (!GeomGraphics.Keys.Contains(geom))
            {
                // The tag lets Picker_GeomContacted allow grabbing this link in every stage.
                geom.Tag = "PolyChain";

                Image myImage = new Image();
                // Takes one URI from polyPeptideStack; a link that already has a sprite takes
                // none.
                myImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(this.polyPeptideStack.Pop(), UriKind.RelativeOrAbsolute));

                Sprite coreSprite = new Sprite(myImage);
                coreSprite.Origin = new Vector2((PolyWidth / 2.0f), (PolyHeight / 2.0f));
                GeomGraphics[geom] = coreSprite;
                this.PhysicsCanvas.Children.Add(coreSprite);
            }
        }

        /// <summary>
        /// Builds a 1024 by 768 border, 1 unit thick and centred at (512, 384), whose geoms collide
        /// with every category.
        /// </summary>
        private void SetupCollisionBorder()
        {
            float width = ConvertUnits.ToSimUnits(1024);
            float height = ConvertUnits.ToSimUnits(768);
            float edge = ConvertUnits.ToSimUnits(1);
            Vector2 center = new Vector2(width / 2, height / 2);
            CollisionBorder collisionBorder = new CollisionBorder(width, height, edge, center);
            collisionBorder.Initialize(this.PhysicsController.Physics);

            foreach (Geom geom in collisionBorder.Geom)
            {
                geom.CollidesWith = CollisionCategory.All;
            }
        }

        private void NudgePolyChain()
        {
            _movePolyChainTimer.Start();
        }

        /// <summary>
        /// Each polypeptide link still below Y 500 gets an impulse of (5, -20) per tick. The timer
        /// stops on the first tick where every link is at or above 500.
        /// </summary>
        private void _movePolyChainTimer_Tick(object sender, EventArgs e)
        {
            bool stillTicking = false;
            foreach (Geom geom in this.PolyPeptideChain.Geoms)
            {
                if (geom.Body.Position.Y > 500)
                {
                    geom.Body.ApplyImpulse(new Vector2(5, -20));
                    stillTicking = true;
                }
            }

            if (!stillTicking)
                _movePolyChainTimer.Stop();
        }

        /// <summary>
        /// Drops any link the user is holding, hooks OnCollision on the movable links and starts
        /// the strand timer.
        /// </summary>
        public void MoveToNextBinding()
        {
            Picker.BreakAllContactSprings();

            AttachCollisionEvents();
            _moveStrandTimer.Start();
    
        }

        #region Buisness

        /// <summary>
        /// Works in two phases. First it resets rotations and pushes links down by 20 until all
        /// pass Y 640. Then it pins every link to Y 673 and pushes links within the reader window
        /// left by 60. Once the flag is cleared the next tick stops the timer.
        /// </summary>
        private void _moveStrandTimer_Tick(object sender, EventArgs e)
        {
            // Counts the links at or past Y 640 on this tick only, so the phase switches only on a
            // tick where every link is already there.
            int counter = 0;

            if (ShouldContinueMovingDNAStrand)
            {

                if (!isVerticalCentered)
                {
                    foreach (Geom geom in MovableStrand.Geoms)
                    {
                        geom.Body.ResetRotation();

                        if (geom.Body.Position.Y < 640)
                        {
                            geom.Body.ApplyImpulse(new Vector2(0, 20));
                        }
                        else
                        {
                            counter++;
                            if (counter == MovableStrand.Geoms.Count)
                            {
                                Console.WriteLine("All bodies vertical");
                                isVerticalCentered = true;
                                break;
                            }
                        }
                    }
                    
                }
                else
                {

                    bool stillMoving = false;
                    for (int i = 0; i < MovableStrand.Geoms.Count; i++)
                    {
                        Geom geomM = MovableStrand.Geoms[i];

                        geomM.Body.ResetRotation();

                        // Pinning Y every tick keeps the strand on the reader line, so the impulse
                        // only moves it sideways.
                        geomM.Body.Position = new Vector2(geomM.Body.Position.X, 673f);

                        // Only links with X in (438, 712] are pushed; links outside that window
                        // move only through their joints.
                        if (geomM.Body.Position.X > 450 - 12 && geomM.Body.Position.X <= 724 - 12
                                                             && geomM.Body.Position.Y > 600 &&
                                                             geomM.Body.Position.Y < 700)
                        {
                            geomM.Body.ApplyImpulse(new Vector2(-60, 0));
                            stillMoving = true;
                        }
                    }

                    // An empty window means every link is left of 438. After the final triplet,
                    // with CopyIndex at -1, this adds the last node, lifts the polypeptide chain
                    // and finishes the replication, which releases the chain.
                    if (!stillMoving)
                    {
                        _moveStrandTimer.Stop();

                        if (CopyIndex < 1)
                        {
                            AddNewNodeToPolypeptideChain();
                            
                            NudgePolyChain();
                            this.Mode = Modes.FinishedReplication;
                        }
                      
                      
                    }
                }
            }
            else
            {
                // Reached on the tick after OnCollision clears the flag at the stopper.
                _moveStrandTimer.Stop();
            }
        }

 

        /// <summary>
        /// Hooked on every movable link. The stopper branch ends a step at the link CopyIndex
        /// names; the starter branch begins replication when the last link arrives.
        /// </summary>
        private bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
        {
            // At CopyIndex -1 the stopper no longer ends a step, and the final step ends in the
            // strand timer.
            if (CopyIndex >= 0)
            {
                if (geom1 == DNAReaderStopper || geom2 == DNAReaderStopper)
                {
                    // Only the link at CopyIndex stops the strand; links already bonded have Cat6
                    // removed from their masks.
                    if (geom1 == MovableStrand.Geoms[CopyIndex] || geom2 == MovableStrand.Geoms[CopyIndex])
                    {
                        // Unhooks one subscription per link; the next MoveToNextBinding hooks it
                        // again.
                        RemoveCollisionEvents();
                        
                        Console.WriteLine("Stopped moving");
                        ShouldContinueMovingDNAStrand = false;

                        //remove trna from strand
                        if (CopyIndex < 17) {
                            // CopyIndex 17 means no triplet has been bonded yet, so the first stop
                            // after the starter adds no node.
                            AddNewNodeToPolypeptideChain();
                        }

                        return true;
                    }
                }
            }

            // The last link (index 17) touching the starter while the strand is idle sets
            // DNAReplication, which raises the inner strand through the stage handler and starts
            // the first slide.
            if (geom1 == DNAReaderStarter || geom2 == DNAReaderStarter)
            {
                if (geom1 == MovableStrand.Geoms[MovableStrand.Geoms.Count-1] || geom2 == MovableStrand.Geoms[MovableStrand.Geoms.Count-1])
                {
                    if (!ShouldContinueMovingDNAStrand)
                    {
                        this.Mode = Modes.DNAReplication;
                        Console.WriteLine("Start moving");
                        ShouldContinueMovingDNAStrand = true;
                        MoveToNextBinding();
                        
                    }
                }
            }

            return true;

        }

        /// <summary>
        /// Rebuilds only the outer and inner strands with fresh random complementary bases, shows
        /// their sprites and appends their pairs to DNAPairs.
        /// </summary>
        private void AddDNA()
        {
            Path outerPath = CreateChainPath(
                new Vector2(ConvertUnits.ToSimUnits(680), 290), 2, true);

            Path innerPath = CreateChainPath(
               new Vector2(ConvertUnits.ToSimUnits(680), 348), 2, true);

            DNABaseStrand = outerPath;
            DNABaseCopyStrand = innerPath;

            
            Random random = new Random();
            for (int i = 0; i < outerPath.Geoms.Count; i++)
            {
                Geom geom_outer = outerPath.Geoms[i];
                Geom geom_inner = innerPath.Geoms[i];

                geom_outer.CollisionCategories = CollisionCategory.Cat1;
                geom_inner.CollisionCategories = CollisionCategory.Cat2;

                geom_outer.CollidesWith = CollisionCategory.All;
                geom_inner.CollidesWith = CollisionCategory.All & ~(CollisionCategory.Cat3 | CollisionCategory.Cat4);

                DNAPair.DNABaseType pairType = (DNAPair.DNABaseType)random.Next(4);
                DNAPair.DNABaseType otherPairType = (int)pairType + 2 > 3 ? (DNAPair.DNABaseType)((int)pairType - 2) : (DNAPair.DNABaseType)((int)pairType + 2);

                DNAPair pair = new DNAPair(this.PhysicsController.Physics, geom_outer, geom_inner, pairType, otherPairType);
                DNAPairs.Add(pair);

                CreateDNABodyGraphic(geom_outer, pairType, true, true);
                CreateDNABodyGraphic(geom_inner, otherPairType, true, false);
            }
        }

        /// <summary>
        /// Removes the outer and inner strands' sprites from the canvas and their geoms, bodies,
        /// joints and springs from the simulator, in the same order ResetExperience uses.
        /// </summary>
        private void RemoveDNA()
        {
            foreach (Geom geom in DNABaseStrand.Geoms)
            {
                Sprite sprite = GeomGraphics[geom];
                PhysicsCanvas.Children.Remove(sprite);
                PhysicsController.Physics.Remove(geom);
            }

            foreach (Body body in this.DNABaseStrand.Bodies)
            {
                this.PhysicsController.Physics.Remove(body);
            }

            foreach (Joint joint in this.DNABaseStrand.Joints)
            {
                this.PhysicsController.Physics.Remove(joint);
            }


            foreach (Spring spring in this.DNABaseStrand.Springs)
            {
                this.PhysicsController.Physics.Remove(spring);
            }

            //remove the base copy
            foreach (Geom geom in DNABaseCopyStrand.Geoms)
            {
                Sprite sprite = GeomGraphics[geom];
                PhysicsCanvas.Children.Remove(sprite);
                PhysicsController.Physics.Remove(geom);
            }

            foreach (Body body in this.DNABaseCopyStrand.Bodies)
            {
                this.PhysicsController.Physics.Remove(body);
            }

            foreach (Joint joint in this.DNABaseCopyStrand.Joints)
            {
                this.PhysicsController.Physics.Remove(joint);
            }


            foreach (Spring spring in this.DNABaseCopyStrand.Springs)
            {
                this.PhysicsController.Physics.Remove(spring);
            }
        }

        /// <summary>
        /// Mass 50000 makes the helix nearly immovable: an impulse of 20 would change its velocity
        /// by 0.0004. Clearing forces keeps anything built up earlier from carrying over. This runs
        /// when the fade-out completes.
        /// </summary>
        private void DisableDNAMovement()
        {
            foreach (Body body in DNABaseStrand.Bodies)
            {
                body.Mass = 50000;
                body.ResetAllForces();

            }

            foreach (Body body in DNABaseCopyStrand.Bodies)
            {
                body.Mass = 50000;
                body.ResetAllForces();
            }
        }

        /// <summary>
        /// Restores the 1.2 mass from SetupBodyPhysicalProperties before AnimateBottomStrandUp
        /// starts pushing the inner strand.
        /// </summary>
        private void EnableDNAMovement()
        {
                        
            foreach (Body body in DNABaseStrand.Bodies)
            {
                body.Mass = 1.2f;
            }

            foreach (Body body in DNABaseCopyStrand.Bodies)
            {
                body.Mass = 1.2f;
            }
        }
#endregion



    }
}
