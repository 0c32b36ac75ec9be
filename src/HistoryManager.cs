/// <summary>
/// Writes the current scene as a timeline. TODO(3D model issue).
/// </summary>
public static class HistoryManager
{
    public static string GenerateTimeline(bool includeCamera) { return string.Empty; }

    public static string GenerateTransTimeline(bool includeCamera) { return string.Empty; }
}
