/*
 * Keeps at most one tab active, using 1-based tab indices where 0 means none, and returns to the
 * menu level on Escape.
 */
using UnityEngine;
using System.Collections.Generic;

class LevelGallery : IGallery {

	[SerializeField] int _activeTabIndex;
	[SerializeField] int _activeTabDepth;
	public List<GalleryTab> _tabsList = new List<GalleryTab>();

	public override void ActivateTab(int newTabIndex) {
		if (!Ready()) return;
		if (_activeTabIndex == newTabIndex) return;

		GalleryTab newTab = Tab(newTabIndex);//New Tab will be activated
		if (newTab == null) {
			Debug.LogError("No New Tab");
			return;
		}

		// The previous tab gets back the depth it had before it was activated, then is toggled
		// off.
		if (_activeTabIndex != 0) { //There is active tab
			GalleryTab activeTab = Tab(_activeTabIndex);
			activeTab.Depth = _activeTabDepth;
			activeTab.Toggle();
		}

		_activeTabIndex = newTabIndex;
		_activeTabDepth = newTab.Depth;
		// The net effect sets depth to Count + 1: with 3 tabs and depth 2, 2 + (3 - 2 + 1) = 4.
		newTab.Depth += _tabsList.Count - newTab.Depth + 1;
		newTab.Toggle();
	}

	private GalleryTab Tab(int index) {
		if (!Ready()) return null;
		if (index > _tabsList.Count || index <= 0) return null;

		GalleryTab tab = null;
		foreach (GalleryTab item in _tabsList) {
			if (item.Index == index) {
				tab = item;
				break;
			}
		}

		return tab;
	}

	private bool Ready() {
		if (_tabsList != null) {
			return true;
		}
		return false;
	}

	private void Awake() {
		ActivateTab(1);	
	}

	private void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Managers.Game.LoadLevel("Menu");
			return;
		}
	}
}
