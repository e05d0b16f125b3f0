/*
 * A user control whose constructor only loads its XAML markup; it has no fields, events or logic
 * of its own.
 */
using System.Windows;
using System.Windows.Controls;

using FarseerGames.FarseerPhysics.Controllers;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Mathematics;
using Construction.Visuals.Keyboard;
namespace Construction.Visuals.Keyboard
{
    public partial class BulldozerKeys : UserControl
    {


        public BulldozerKeys()
        {
            InitializeComponent();


        }
    }
}
