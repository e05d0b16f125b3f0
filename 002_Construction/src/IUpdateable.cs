namespace Construction
{
    /// <summary>
    /// Derive from this interface if you want to do something meaningfull on every game loop
    /// (eg drawing an object that can move)
    /// </summary>
    public interface IUpdateable
    {
        /// <summary>
        /// Called once per frame after the physics steps of GameLoop.
        /// </summary>
        void Update(GameEngine engine);
    }
}
