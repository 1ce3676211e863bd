/*
 * Runs a cloud save list window that works as either a load panel or a save panel, as chosen by
 * Init. Init wires the buttons and input field, and UpdateSaves asks the SaveDataHandler for the
 * saves. It then rebuilds the rows by cloning a hidden template item and gives each row a load or
 * a save action. Creating a save shows a progress window, calls the handler, refreshes the list
 * and then hides the progress window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CloudSaveLoadWindow : MonoBehaviour
{
	private string saveName = string.Empty;

	private SaveDataHandler handler = new EMSaveDataHandler();

	/// <summary>
	/// Names that already have a row in the current rebuild, used to skip duplicate names from the
	/// handler.
	/// </summary>
	private HashSet<string> createdSaves = new HashSet<string>();

	private List<GameObject> listItems = new List<GameObject>();

	[SerializeField]
	private bool isLoadingPanel = false;


	//Events
	[SerializeField]
	private UnityEvent onInvalidName;
	[SerializeField]
	private UnityEvent onValidName;

	//UI
	[SerializeField]
	private CloudSaveLoadItem cloudSaveLoadItem;
	[SerializeField]
	private InputField saveNameInputField;
	[SerializeField]
	private Button createSaveButton;
	[SerializeField]
	private Button closeCreateSaveButton;
	[SerializeField]
	private Button openCreateSavePanelButton;
	[SerializeField]
	private Button closeButton;
	[SerializeField]
	private CanvasGroup createSaveCanvasGroup;
	//Progress window
	[SerializeField]
	private CanvasGroup progressWindowCanvasGroup;
	//Windows
	[SerializeField]
	private BivariantWindow saveBivariantWindow;
	[SerializeField]
	private BivariantWindow deleteSaveBivariantWindow;
	[SerializeField]
	private BivariantWindow loadBivariantWindow;


	private bool isUpdatingSaves = false;


	/// <summary>
	/// Each confirmation dialogue runs onYes only for a true result and hides itself on either
	/// answer.
	/// </summary>
	public void ShowDeleteSaveDialogue(Action onYes)
	{
		deleteSaveBivariantWindow.Show((result) =>
		{
			if (result)
			{
				onYes();
			}
			deleteSaveBivariantWindow.Hide();
		});
	}

	public void ShowLoadSaveDialogue(Action onYes)
	{
		loadBivariantWindow.Show((result) =>
		{
			if (result)
			{
				onYes();
			}
			loadBivariantWindow.Hide();
		});
	}

	public void ShowSaveGameDialogue(Action onYes)
	{
		saveBivariantWindow.Show((result) =>
		{
			if (result)
			{
				onYes();
			}
			saveBivariantWindow.Hide();
		});
	}

	public void ShowProgressWindow()
	{
		// DOKill with complete jumps any running fade to its end value first. For example, hiding
		// at alpha 0.4 of a fade-in snaps to 1 and then fades to 0 over 0.5 s.
		progressWindowCanvasGroup.DOKill(true);
		progressWindowCanvasGroup.DOFade(1, 0.5f);
		progressWindowCanvasGroup.blocksRaycasts = true;
	}

	public void HideProgressWindow()
	{
		progressWindowCanvasGroup.DOKill(true);
		progressWindowCanvasGroup.DOFade(0, 0.5f);
		progressWindowCanvasGroup.blocksRaycasts = false;
	}

	/// <summary>
	/// Accepts only non-empty names made of letters a to z in either case, digits as char.IsDigit
	/// reports them, '_' and '-'. Accented letters fail the lowercase range check. For example,
	/// "Save_01-b" passes, while "save 1" fails on the space.
	/// </summary>
	private bool IsProperName(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return false;
		}
		foreach (var c in name)
		{
			bool isLetter = char.IsLetter(c);
			if (isLetter)
			{
				var lower = char.ToLower(c);
				if (lower < 'a' || lower > 'z')
				{
					return false;
				}
			}
			if (!(char.IsDigit(c) || isLetter || c == '_' || (c == '-')))
			{
				return false;
			}
		}

		return true;
	}

	private void OnSaveNameChanged(string newName)
	{
		saveName = newName;
		if (IsProperName(newName))
		{
			onValidName.Invoke();
		}
		else
		{
			onInvalidName.Invoke();
		}
	}

	private IEnumerator CallOnSavesUpdated(Action action)
	{
		if (action == null)
		{
			yield break;
		}

		while (isUpdatingSaves)
		{
			yield return null;
		}
		action();
	}

	/// <summary>
	/// While an update is marked as running, no second fetch starts. The callback is queued through
	/// CallOnSavesUpdated, which waits frame by frame until the flag clears.
	/// </summary>
	public void UpdateSaves(Action onComplete = null)
	{
		if (isUpdatingSaves)
		{
			StartCoroutine(CallOnSavesUpdated(onComplete));
			return;
		}
		UnityEngine.Debug.Log("Updating saves");
		handler.GetSaves((data) =>
		{
			// A cloud load in the game restarts the level, which destroys the window before its
			// list arrives.
			if (this == null)
			{
				return;
			}
			foreach (var item in listItems)
			{
				Destroy(item);
			}
			listItems.Clear();
			createdSaves.Clear();
			var i = 0;
			// Rows are numbered in creation order, and repeated names are skipped. For example,
			// names A, B, A give rows 0:A and 1:B.
			foreach (var game in data)
			{
				if (createdSaves.Contains(game.Name))
				{
					continue;
				}
				var item = Instantiate(cloudSaveLoadItem, cloudSaveLoadItem.transform.parent);
				item.gameObject.SetActive(true);
				var script = item.GetComponent<CloudSaveLoadItem>();
				// A load panel gives each row the load action, and a save panel gives it the save
				// action. Delete is passed in both cases.
				script.Init(i++, game.Name, game.ModificationTime, game.OnDelete, isLoadingPanel ? game.OnLoad : game.OnSave, isLoadingPanel);
				createdSaves.Add(game.Name);
				listItems.Add(item.gameObject);
			}
			isUpdatingSaves = false;
			if (onComplete != null)
			{
				onComplete();
			}
		});
	}

	/// <summary>
	/// The buttons and input have no listeners until this runs. Clones are activated explicitly
	/// because the template is hidden here.
	/// </summary>
	public void Init(bool asLoad)
	{
		isLoadingPanel = asLoad;
		UpdateSaves();
		openCreateSavePanelButton.onClick.AddListener(() =>
		{
			SetCreateSavePanelState(true);
		});
		createSaveButton.onClick.AddListener(OnCreateSaveButton);
		openCreateSavePanelButton.gameObject.SetActive(!isLoadingPanel);
		closeCreateSaveButton.onClick.AddListener(() =>
		{
			SetCreateSavePanelState(false);
		});
		saveNameInputField.onValueChanged.AddListener(OnSaveNameChanged);
		cloudSaveLoadItem.gameObject.SetActive(false);
		closeButton.onClick.AddListener(OnClose);
	}

	private void OnClose()
	{
		Destroy(this.gameObject);
	}

	/// <summary>
	/// Opening or closing the panel also empties the field and re-runs validation with an empty
	/// name, so the invalid-name event fires.
	/// </summary>
	private void SetCreateSavePanelState(bool state)
	{
		createSaveCanvasGroup.DOKill(true);
		createSaveCanvasGroup.DOFade(state ? 1 : 0, 0.5f);
		createSaveCanvasGroup.blocksRaycasts = state;
		saveNameInputField.text = string.Empty;
		OnSaveNameChanged(string.Empty);
	}

	/// <summary>
	/// The name reaches the handler before SetCreateSavePanelState clears saveName, so this order
	/// must stay. The progress window hides only after creation completes and the list has been
	/// refreshed.
	/// </summary>
	private void OnCreateSaveButton()
	{
		if (!string.IsNullOrEmpty(this.saveName))
		{
			UnityEngine.Debug.Log("Creating save game with name " + this.saveName);
		}
		ShowProgressWindow();
		handler.CreateSave(this.saveName, () =>
		{
			UpdateSaves(HideProgressWindow);
		});
		SetCreateSavePanelState(false);
	}

}
