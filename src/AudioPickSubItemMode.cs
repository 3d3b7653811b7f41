/// <summary>
/// Determines how subitems are picked when multiple are assigned to one PlayItem.
/// </summary>
public enum AudioPickSubItemMode
{
    Disabled,
    /// <summary>
    /// Normal statistics apply.
    /// </summary>
    Random,
    /// <summary>
    /// Will attempt to play a random subitem if the last played one is played again.
    /// </summary>
    RandomNotSameTwice,

    /// <summary>
    /// Subitems are played in the given sequence. If one subitems is too recent, the mode changes to random for that time.
    /// </summary>
    Sequence,

    /// <summary>
    /// Subitems are played in the given sequence, but starting at a random position, if started from a stopped state
    /// </summary>
    SequenceWithRandomStart,

    /// <summary>
    /// This is useful if you want to trigger unisone events like an applause from all audience members. But lets say 5 are triggerd, then they are all played unisone, and
    /// maybe repeated, until one stops playing.
    /// </summary>
    AllSimultaneously,

    /// <summary>
    /// Simply plays two subitems simultaneously at random. Useful for testing and possibly for events like applauses.
    /// </summary>
    TwoSimultaneously,

    /// <summary>
    /// If started from rest, the first is played as a standalone (until the tail reaches) and then the loop is started. until the tail of the loop is reached
    /// </summary>
    StartLoopSequenceWithFirst,

    /// <summary>
    /// New random method that guarantees not to play the same track twice, but instead alternating between the bottom half of the playlist and the top half
    /// </summary>
    RandomNotSameTwiceOddsEvens
}
