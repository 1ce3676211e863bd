/*
 * Grid inventory container. Start builds an eight-column grid of square cells sized from the
 * RectTransform width. Items placed through CreateItem, AddIcon or SetItemPosition claim the first
 * free block of cells that fits their IconSize, and the grid grows downward when no block fits.
 * Stackable items merge into an existing icon instead of taking new cells. The icons list is the
 * shared record that weight, highlights and relayout iterate, and each pass first prunes destroyed
 * entries. totalWeight is announced through OnUpdateWeight, and drop events trigger a full weight
 * recount.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// One grid slot: its top-left offset inside the holder and whether an icon occupies it.
/// </summary>
[System.Serializable]
public struct Cell
{
	public Vector2 position;
	public bool full;
	
	public Cell (float x, float y, bool full)
	{
		// y is negated so rows run downward from the top-left anchor; row 2 with 50px cells sits
		// at y = -100.
		position = new Vector2 (x, -y);
		this.full = full;
	}
}


[RequireComponent(typeof(RectTransform))]
public class CellHolder : MonoBehaviour
{
	[SerializeField] RawImage background;
	[SerializeField] Material cellMaterial;
	/// <summary>
	/// Row and column where the free-cell scan in GetPosition begins.
	/// </summary>
	ItemSize startIndex = ItemSize.Zero;
	int column;
	int row;
	/// <summary>
	/// Rows added by each ExpandGrid call, equal to the initial row count.
	/// </summary>
	int rowExpand;
	public WearState holderWear;
	
	RectTransform rect;
	/// <summary>
	/// Indexed [row, column]; full marks cells claimed by placed icons.
	/// </summary>
	Cell[,] holder;
	Vector2 anchorMin = new Vector2 (0f, 1f), anchorMax = new Vector2 (0f, 1f);
	public List<IconItem> icons = new List<IconItem> ();
	float cellSize;
	float totalWeight = 0;

	public float TotalWeight {
		get {
			return totalWeight;
		}
		private set {
			totalWeight = value;
			SendUpdatedWeight ();
		}
	}

	/// <summary>
	/// Invoked after weight changes; subscribers read TotalWeight.
	/// </summary>
	public Action OnUpdateWeight = null;

	/// <summary>
	/// Changes the field directly, bypassing the TotalWeight setter, and then notifies listeners
	/// itself.
	/// </summary>
	public void RemoveWeightOf (BaseItem item)
	{
		totalWeight -= item.TotalWeight;
		if (OnUpdateWeight != null) {
			OnUpdateWeight ();
		}
	}

	/// <summary>
	/// Removes only count units, e.g. a weight of 0.5 with count 4 subtracts 2.
	/// </summary>
	public void RemoveWeightOf (BaseItem item, int count)
	{
		totalWeight -= item.Weight * count;
		if (OnUpdateWeight != null) {
			OnUpdateWeight ();
		}
	}

	public void AddWeightOf (BaseItem item)
	{
		totalWeight += item.TotalWeight;
		if (OnUpdateWeight != null) {
			OnUpdateWeight ();
		}
	}

	/// <summary>
	/// Appends to the caller's list without clearing it first.
	/// </summary>
	public void FillItems (List<BaseItem> items)
	{
		icons.RemoveAll (x => x == null);
		for (int i = 0; i < icons.Count; i++) {
			items.Add (icons [i].Item);
		}
	}

	/// <summary>
	/// Rebuilds the total from the surviving icons alone, so earlier incremental adjustments do not
	/// affect the result.
	/// </summary>
	public void RecalculateWeight()
	{
		totalWeight = 0f;
		icons.RemoveAll (x => x == null);
		foreach (var icon in icons) 
		{
			totalWeight += icon.Item.TotalWeight;
		}
		
		SendUpdatedWeight ();
    }

	void SendUpdatedWeight ()
	{
		if (OnUpdateWeight != null) {
			OnUpdateWeight ();
		}
	}
	
	void OnDropItem(BaseItem item)
    {
		RecalculateWeight();
    }
	
	void Start ()
	{
		EventManager.Instance.OnDropItem += OnDropItem;
		rect = (RectTransform)transform;
		CreateGrid ();
	}

	void OnDestroy()
    {
		EventManager.Instance.OnDropItem -= OnDropItem;
	}

	void CreateGrid ()
	{
		//new grid
		column = 8;
		cellSize = rect.rect.width / column;
		// Rows are twice what fits the visible height: a width of 400 and a height of 300 give
		// 50px cells and 12 rows.
		rowExpand = row = Mathf.RoundToInt (rect.rect.height / cellSize) * 2;	// More cells

		holder = new Cell[row, column];
		for (int r = 0; r < row; r++) {
			for (int c = 0; c < column; c++) {
				holder [r, c] = new Cell ((float)(c * cellSize), (float)(r * cellSize), false);
			}
		}

		// The last row's y is -(row-1)*cellSize, so adding one cell covers every row; 12 rows of
		// 50px give 600.
		rect.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, -holder [row - 1, column - 1].position.y + cellSize);

		if (background) {
			// A UV rect of column by row tiles the background texture once per cell.
			background.uvRect = new Rect (0f, 0f, (float)column, (float)row);
		}
	}

	void ResetGrid ()
	{
		for (int r = 0; r < row; r++) {
			for (int c = 0; c < column; c++) {
				holder [r, c].full = false;
			}
		}
	}

	void ExpandGrid ()
	{
		// Adds the initial row count again, so 12 rows become 24.
		row += rowExpand;
		Cell[,] newHolder = new Cell[row, column];
		for (int r = 0; r < row; r++) {
			for (int c = 0; c < column; c++) {
				newHolder [r, c] = new Cell ((float)(c * cellSize), (float)(r * cellSize), false);
			}
		}

		// Copies occupancy into the new array so placed icons keep their cells; cell positions are
		// rebuilt with the same formula.
		for (int r = 0; r < holder.GetLength(0); r++) {
			for (int c = 0; c < holder.GetLength(1); c++) {
				newHolder [r, c].full = holder [r, c].full;
			}
		}

		holder = newHolder;

		rect.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, -holder [row - 1, column - 1].position.y + cellSize);

		if (background) {
			background.uvRect = new Rect (0f, 0f, (float)column, (float)row);
		}
	}

	List<Transform> backlight = new List<Transform> ();
	public Color itemBacklight;
	public Color innerBacklight; // all same type items backlight

	public void ChangeItemBacklight (IconItem item, bool enable)
	{
		// Weapons worn by the player get no highlight.
		if (item.Item.wearState == WearState.Player && item.Item is WeaponItem)
			return;
		if (enable)
		{
			// An Image that ignores raycasts, placed as the first sibling so it draws behind the
			// icons, with the icon's position and size copied.
			GameObject backItem = new GameObject ("background");
			RectTransform rect = backItem.AddComponent<RectTransform> ();
			backItem.transform.SetParent(transform, false);
			backItem.transform.SetAsFirstSibling();
			rect.anchorMin = rect.anchorMax = new Vector2(0, 1);
			rect.pivot = new Vector2(0.5f, 0.5f);
			RectTransform itemRect = (RectTransform)item.transform;
			rect.anchoredPosition = itemRect.anchoredPosition;
			rect.sizeDelta = itemRect.sizeDelta;
			Image img = backItem.AddComponent<Image> ();
			img.raycastTarget = false;
			img.color = itemBacklight;
			backlight.Add (backItem.transform);
		}
		else
        {
			// Disabling removes every highlight, not only this icon's.
			foreach (Transform t in backlight)
			{
				Destroy(t.gameObject);
			}
			backlight.Clear();
        }
	}

	public void ChangeItemBacklight (BaseItem item, bool enable)
	{
		icons.RemoveAll (x => x == null);
		// Highlights every icon whose item equals the given one, using the inner colour.
		var temp = icons.FindAll (i => i.Item.Equals (item));
		if (temp != null)
			for (int i = 0; i < temp.Count; i++)
				if (temp [i].Item.wearState != WearState.Player || !(temp [i].Item is WeaponItem)) {
					if (enable) {
						GameObject backItem = new GameObject ("background");
						RectTransform rect = backItem.AddComponent<RectTransform> ();
						backItem.transform.SetParent (transform, false);
						backItem.transform.SetAsFirstSibling ();
						rect.anchorMin = rect.anchorMax = new Vector2 (0, 1);
						rect.pivot = new Vector2 (0.5f, 0.5f);
						RectTransform itemRect = (RectTransform)temp [i].transform;
						rect.anchoredPosition = itemRect.anchoredPosition;
						rect.sizeDelta = itemRect.sizeDelta;
						Image img = backItem.AddComponent<Image> ();
						img.raycastTarget = false;
						img.color = innerBacklight;
						backlight.Add (backItem.transform);
					} else {
						foreach (Transform t in backlight) {
							Destroy (t.gameObject);
						}
						backlight.Clear ();
					}
				}
	}

	public IconItem CreateItem (BaseItem item, bool countWeight = true)
	{
		// Stackable items merge by PickUpPath: the counts add up, and the real-money flag stays
		// set if either item had it.
		if (item.IsStackable) {
			icons.RemoveAll (x => x == null);
			IconItem icon = icons.Find (i => i.Item.PickUpPath == item.PickUpPath);
			if (icon != null) { // stack
				icon.Item.Count += item.Count;
				icon.Item.IsPurchasedWithRealMoney = icon.Item.IsPurchasedWithRealMoney || item.IsPurchasedWithRealMoney;

                if (countWeight) {
					RecalculateWeight();
				}
                return icon;
			} else {
				GameObject icon_temp = ObjectManager.Instance.GetObject (item.IconPath);
				if (icon_temp != null) {
					IconItem icon_s = icon_temp.GetComponent<IconItem> ();
					icon_s.Initialize (item);
					SetItemPosition (icon_s);

					icons.Add (icon_s);
					if (countWeight) {
						RecalculateWeight();
					}
					return icon_s;
				}
			}
		}
		else
        {
			GameObject icon_temp = ObjectManager.Instance.GetObject(item.IconPath);
			if (icon_temp != null)
			{
				IconItem icon_s = icon_temp.GetComponent<IconItem>();
				icon_s.Initialize(item);
				SetItemPosition(icon_s);
				icons.RemoveAll(x => x == null);
				icons.Add(icon_s);
				if (countWeight)
				{
					RecalculateWeight();
				}
				return icon_s;
			}
		}
		// Reached when ObjectManager returns no object for the icon path.
		return null;
	}

	public BaseItem AddIcon (IconItem icon, int count, bool countWeight)
	{
		// Set first, so even an icon that gets merged away carries this holder's state.
		icon.Item.wearState = holderWear;
		if (icon.Item.IsStackable) {
			icons.RemoveAll (x => x == null);
			// Stacks match on PrefabName here, while CreateItem matches on PickUpPath.
			IconItem old = icons.Find (i => i.Item.PrefabName == icon.Item.PrefabName);
			if (old != null) { // stack
				old.Item.Count += count;
				old.Item.IsPurchasedWithRealMoney = old.Item.IsPurchasedWithRealMoney || icon.Item.IsPurchasedWithRealMoney;
				// The incoming icon is destroyed and the existing stack's item returned, so
				// callers should keep using the returned item.
				Destroy (icon.gameObject);
				if (countWeight) {
					RecalculateWeight ();
				}
				return old.Item;
			} else {
				SetItemPosition (icon);
				icons.RemoveAll (x => x == null);
				icons.Add (icon);
			}
		} else {
			SetItemPosition (icon);
			icons.RemoveAll (x => x == null);
			icons.Add (icon);
		}

		if (countWeight) {
			RecalculateWeight ();
		}

		return icon.Item;
	}

	public void DeleteIcon (IconItem icon)
	{
        icons.RemoveAll(x => x == null);
        if (!icons.Contains (icon))
        {
			Debug.LogError("This item doesn't belong to this cell holder and can't be deleted");
			return;
        }

		icons.Remove (icon);

		Destroy (icon.gameObject);
		// Destroy is deferred by Unity, so RemoveIcon can still read the icon's position and item
		// to free its cells.
		RemoveIcon (icon, true);
	}

	//remove old item on slot
	public void RemoveIcon (IconItem icon, bool countWeight = true)
	{
        if (countWeight)
        {
			// The setter notifies listeners. The final RecalculateWeight then recounts from the
			// icons list, so the result depends on whether the caller already removed the icon
			// from it.
			TotalWeight -= icon.Item.TotalWeight;
		}
		SetCellEmpty (icon.position, icon.Item.IconSize);
		RecalculateWeight();
	}

	/// <summary>
	/// Forgets the icons without destroying their GameObjects; DestroyItems destroys them first.
	/// </summary>
	public void Clear ()
	{
		icons.Clear ();
		ResetGrid ();

		TotalWeight = 0;
	}

	public void DestroyItems ()
	{
        icons.RemoveAll(x => x == null);
        foreach (var icon in icons)
        {
			Destroy(icon.gameObject);
        }

        Clear();
	}

	public void UpdateItemsPosition()
	{
		// Frees every cell, then places the icons again in list order, packing them from the top
		// left.
		ResetGrid();
		icons.RemoveAll(x => x == null);
		foreach (var icon in icons)
		{
			// Icons worn by the player are skipped unless their wear type includes quick-select,
			// so they claim no cells.
			if (icon.Item.wearState == WearState.Player && (icon.Item.WearType & WearTypes.QuickSelect) != WearTypes.QuickSelect) continue;

			icon.transform.SetParent(transform, false);
			icon.transform.SetAsLastSibling();
			RectTransform cell = (RectTransform)icon.transform;
			cell.sizeDelta = new Vector2(icon.Item.IconSize.column * cellSize, icon.Item.IconSize.row * cellSize);
			cell.pivot = new Vector2(0.5f, 0.5f);
			cell.anchorMin = anchorMin;
			cell.anchorMax = anchorMax;

			Vector2 position;
			ItemSize index;
			if (!GetPosition(icon.Item.IconSize, out position, out index))
            {
				ExpandGrid();
				GetPosition(icon.Item.IconSize, out position, out index);
			}
			// The pivot is 0.5, so this is the block's centre: an icon two columns wide and one
			// row tall at the top-left cell, with 50px cells, lands at (50, -25).
			cell.anchoredPosition = new Vector2(position.x + cell.sizeDelta.x * 0.5f, position.y - cell.sizeDelta.y * 0.5f);
			icon.position = index;
        }
    }

	public void SetItemPosition (IconItem icon)
	{
		if (icon == null) return;

		icon.transform.SetParent (transform, false);
		icon.transform.SetAsLastSibling();
		RectTransform cell = (RectTransform)icon.transform;
		cell.sizeDelta = new Vector2 (icon.Item.IconSize.column * cellSize, icon.Item.IconSize.row * cellSize);
		cell.pivot = new Vector2 (0.5f, 0.5f);
		cell.anchorMin = anchorMin;
		cell.anchorMax = anchorMax;

		Vector2 position;
		ItemSize index;
		// When no free block fits, one expansion adds rowExpand rows before the retry.
		if (!GetPosition (icon.Item.IconSize, out position, out index)) {
			ExpandGrid ();
			GetPosition (icon.Item.IconSize, out position, out index);
		}
		cell.anchoredPosition = new Vector2 (position.x + cell.sizeDelta.x * 0.5f, position.y - cell.sizeDelta.y * 0.5f);
		icon.position = index;
		// Icons moved in here take this holder's wear state.
		icon.Item.wearState = holderWear;
	}

	/// <summary>
	/// First-fit scan, row by row; the found cells are marked full before returning, so the caller
	/// receives an already reserved slot.
	/// </summary>
	bool GetPosition (ItemSize size, out Vector2 position, out ItemSize index)
	{
		position = Vector2.zero;
		index = ItemSize.Zero;
		for (int r = startIndex.row; r < row; r++) {
			for (int c = startIndex.column; c < column; c++) {
				if (!holder [r, c].full) {
					if (CheckSize (r, c, size)) {
						position = holder [r, c].position;
						SetCellFull (r, c, size);
						index = new ItemSize (r, c);
						return true;
					}
					// After a failed fit the scan jumps size.column columns, plus the loop's own
					// step, so width 2 tried at column 0 resumes at column 3.
					c += size.column;
				}
			}
		}

		return false;
	}

	bool CheckSize (int startRow, int startColumn, ItemSize size)
	{
		bool check = true;
		// Blocks that overhang the right or bottom edge fail; with 8 columns, an item three wide
		// cannot start past column 5.
		if (startRow + size.row <= row && startColumn + size.column <= column) {
			for (int r = startRow; r < startRow + size.row; r++) {
				for (int c = startColumn; c < startColumn + size.column; c++) {
					if (holder [r, c].full) {
						return false;
					}
				}
			}
		} else {
			check = false;
		}

		return check;
	}

	void SetCellFull (int startRow, int startColumn, ItemSize size)
	{
		for (int r = startRow; r < startRow + size.row; r++) {
			for (int c = startColumn; c < startColumn + size.column; c++) {
				holder [r, c].full = true;
			}
		}
	}

	/// <summary>
	/// Has no bounds check: the block must lie inside the grid or the array access throws.
	/// </summary>
	void SetCellEmpty (ItemSize index, ItemSize size)
	{
		for (int r = index.row; r < index.row + size.row; r++) {
			for (int c = index.column; c < index.column + size.column; c++) {
				holder [r, c].full = false;
			}
		}
	}
}
