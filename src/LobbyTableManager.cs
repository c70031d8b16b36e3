using UnityEngine;

/// <summary>
/// Lobby table carousel: after a drag or a tap the tile nearest the centre springs into place.
/// </summary>
public class LobbyTableManager : MonoBehaviour {

	public PopupPlayerInfo PopupPlayerInfo;
	public UIScrollView scrollViewTable;
	public UIGrid gridTable;

	public int currentTableIdx = 0;

	void Start() {
	}

	void Update() {
	}

	public void EvtDragEnd() {
		Transform grid = gridTable.transform;
		if (grid.childCount == 0) {
			return;
		}

		// The scroll view moves by its own localPosition, so the visible centre in grid space is
		// minus the scroll offset minus the grid's offset.
		Vector3 panelPos = scrollViewTable.transform.localPosition;
		float centerX = -panelPos.x - grid.localPosition.x;

		float minDist = float.MaxValue;
		for (int i = 0; i < grid.childCount; i++) {
			float dist = Mathf.Abs(grid.GetChild(i).localPosition.x - centerX);
			if (dist < minDist) {
				minDist = dist;
				currentTableIdx = i;
			}
		}

		SpringPanel springPanel = scrollViewTable.GetComponent<SpringPanel>();
		springPanel.target = new Vector3(-(grid.localPosition.x + grid.GetChild(currentTableIdx).localPosition.x), panelPos.y, panelPos.z);
		springPanel.strength = 8f;
		springPanel.enabled = true;
	}
}
