/// <summary>
/// Keeps one lazily created shared instance holding a horizontal drag multiplier (default 1), which
/// the static accessor reads.
/// </summary>
public class TrackData {

    public float _dragMultiplierX = 1;

    private TrackData() {

    }

    private static TrackData _instance = null;

    public static TrackData GetInstance() {
        if (_instance == null) {
            _instance = new TrackData();
        }
        return _instance;
    }

    public static float DragMultiplierX() {
        TrackData data = GetInstance ();
        return data._dragMultiplierX;
    }

    /// <summary>
    /// The next access then builds a fresh instance, so the multiplier goes back to 1.
    /// </summary>
    public static void deleteTrack() {
        _instance = null;
    }

}
