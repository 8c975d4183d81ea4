/// <summary>
/// Holds one video type enum; its only value, UNLOCK_STAGE_TYPE, is 3.
/// </summary>
public class VideoPopup {
	public enum VideoType {
		UNLOCK_STAGE_TYPE = 3,
	}
}
