using UnityEngine.UI;

/// <summary>
/// Result of a MN dialog
/// </summary>
public enum MNDialogResult
{
    /// <summary>
    /// User pressed - Yes
    /// </summary>
    YES,
    /// <summary>
    /// User pressed - No
    /// </summary>
    NO,
    /// <summary>
    /// User pressed - Rate
    /// </summary>
    RATED,
    /// <summary>
    /// User pressed - Remind
    /// </summary>
    REMIND,
    /// <summary>
    /// User pressed - Never
    /// </summary>
    DECLINED,
    /// <summary>
    /// User pressed - X Button close
    /// </summary>
    CLOSED
}
