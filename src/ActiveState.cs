namespace Lantedor.Mapping.Engine.BeNomad
{
    /// <summary>
    /// What the map control is doing with the mouse.
    /// </summary>
    internal enum ActiveState
    {
        Default,
        Panning
    }
}
