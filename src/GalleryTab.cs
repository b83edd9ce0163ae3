/*
 * Makes a gallery tab that shows or hides its content object and tints its widget between active
 * and inactive colors, brightening on hover while inactive. Awake finds the child widget, takes
 * the tab index from the object name and applies the matching color. Activate sends the index to
 * the scene gallery, which calls Toggle.
 */
using System.Text.RegularExpressions;
using UnityEngine;

[ExecuteInEditMode]
public class GalleryTab : MonoBehaviour {

	[SerializeField] private int _index;
	[SerializeField] private int _depth;
	[SerializeField] private bool _isActive = false;
	[SerializeField] private UIWidget _tabSprite;
	public GameObject _tabContent;
	[SerializeField] private Color _activeColor = new Color(1f, 1f, 1f, 1f);
	[SerializeField] private Color _inActiveColor = new Color(0.6862745f, 0.6862745f, 0.6862745f, 1f);

	public bool IsActive { get { return _isActive; } }
	public int Index { get { return _index; } set { _index = value; } }

	/// <summary>
	/// The setter skips when the cached depth already matches, so depth writes must go through here
	/// to keep _depth in step with the widget.
	/// </summary>
	public int Depth {
		get { return _tabSprite.depth; }
		set {
			if (_depth == value || _tabSprite == null) return;
			_depth = value;
			_tabSprite.depth = _depth;
		}
	}

	public void Toggle() {
		if (!Ready()) return;

		if (_isActive) {
			_isActive = false;
			ChangeColor(_inActiveColor);
		} else {
			_isActive = true;
			ChangeColor(_activeColor);
		}
		Utility.SetActive(_tabContent, _isActive);
	}

	public void Activate(GameObject go) {
		IGallery gallery = (IGallery)FindObjectOfType(typeof(IGallery));
		gallery.ActivateTab(GetIndexFromName(go.name));
	}

	private void OnHover(bool isHover) {
		if (_isActive) return;

		if (isHover) {
			ChangeColor(_activeColor);
		} else {
			ChangeColor(_inActiveColor);
		}
	}


	private void ChangeColor(Color color) {
		_tabSprite.color = color;
	}

	private bool Ready() {
		if (_tabContent != null && _tabSprite != null) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Takes the first run of digits, so "Tab12" gives 12; a name with no digits gives -1, which
	/// the gallery's tab lookup rejects.
	/// </summary>
	private int GetIndexFromName(string name) {
		string indexText = Regex.Match(name, @"\d+").Value;
		int index;
		if (!int.TryParse(indexText, out index)) {
			return -1;
		}

		return index;
	}

	private void CheckState() {
		if (!_isActive) {
			_tabSprite.color = _inActiveColor;
		} else {
			_tabSprite.color = _activeColor;
		}
	}

	private void Awake() {
		_tabSprite = GetComponentInChildren<UIWidget>();
		_depth = _tabSprite.depth;
		_index = GetIndexFromName(gameObject.name);
		CheckState();
	}
}
