namespace ZALVETIA.Rescue.Communication
{
    /// <summary>The viewer's field of view: eight around, or four at 60 degrees.</summary>
    public enum AroundView
    {
        /// <summary>
        /// The implicit values 0 and 1 follow this order; reordering changes them.
        /// </summary>
        FOV8,
        FOV4_60
    }
}
