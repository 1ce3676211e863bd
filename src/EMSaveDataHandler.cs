/*
 * Implements SaveDataHandler on top of EasyMobile saved games. GetSaves turns each fetched game
 * into a SaveData whose save, load and delete actions are closures bound to that game's name.
 * Saving opens the game and writes a freshly built local save into it. Loading opens and reads the
 * game, then swaps it into the local save data, and deleting opens and removes it. Every
 * completion is posted to the main thread and is called on error paths too.
 */
using System;
using System.Collections.Generic;
using EasyMobile;

public class EMSaveDataHandler : SaveDataHandler
{
	public override void GetSaves(Action<List<SaveData>> onComplete)
	{
		UnityEngine.Debug.Log("Fetching saved games");
		EasyMobile.GameServices.SavedGames.FetchAllSavedGames((SavedGame[] games, string error) =>
		{
			// On a fetch error the list is empty, so callers waiting on it still get their callback.
			if (!string.IsNullOrEmpty(error))
			{
				UnityEngine.Debug.LogError("Error fetching games! " + error);
				games = new SavedGame[0];
			}
			var dataResult = new List<SaveData>();
			foreach (var game in games)
			{
				var data = new SaveData();
				UnityEngine.Debug.Log("Game " + game.Name + " is available");
				data.ModificationTime = game.ModificationDate;
				data.Name = game.Name;
				// The foreach variable is fresh on each iteration, so each closure keeps its own
				// game's name.
				data.OnSave = (onDone) => { SaveGame(game.Name, onDone); };
				data.OnLoad = (onDone) => { Load(game.Name, onDone); };
				data.OnDelete = (onDone) => { DeleteGame(game.Name, onDone); };

				dataResult.Add(data);
			}
			// The result is handed over on the main thread, because the window's callback creates
			// and destroys Unity objects.
			MainThreadExecutor.ExecuteOnMainThread(() =>
			{
				onComplete(dataResult);
			});
		});
	}

	/// <summary>
	/// The local save is built and its bytes are taken before the cloud game is opened, so the
	/// written data is the state at call time. A write error is logged, and completion still runs.
	/// </summary>
	private void SaveGame(string game, Action onComplete)
	{
		Singleton<ApplicationManager>.Instance.CreateGameSave();

		var data = ApplicationManager.GetTempSaveData();

		EasyMobile.GameServices.SavedGames.OpenWithAutomaticConflictResolution(game, (gameToBeSaved, error) =>
		{
			if (!string.IsNullOrEmpty(error))
			{
				UnityEngine.Debug.LogError("Error opening save game " + error);
				// Completion runs on open failure too, so a caller's progress window hides.
				if (onComplete != null)
				{
					MainThreadExecutor.ExecuteOnMainThread(onComplete);
				}
				return;
			}
			EasyMobile.GameServices.SavedGames.WriteSavedGameData(gameToBeSaved, data, (savedGame, savingError) =>
			{
				if (!string.IsNullOrEmpty(savingError))
				{
					UnityEngine.Debug.LogError("Error saving game " + savingError);
				}
				if (onComplete != null)
				{
					MainThreadExecutor.ExecuteOnMainThread(onComplete);
				}
			});
		});
	}

	/// <summary>
	/// Creating a save uses the same open-then-write path as overwriting one.
	/// </summary>
	public override void CreateSave(string game, Action onComplete)
	{
		SaveGame(game, onComplete);
	}

	private void DeleteGame(string game, Action onComplete)
	{
		EasyMobile.GameServices.SavedGames.OpenWithAutomaticConflictResolution(game, (openedGame, error) =>
		{
			// On open failure nothing is deleted, and completion still runs.
			if (!string.IsNullOrEmpty(error))
			{
				UnityEngine.Debug.LogError("Error opening saved game " + error);
			}
			else
			{
				EasyMobile.GameServices.SavedGames.DeleteSavedGame(openedGame);
			}
			if (onComplete != null)
			{
				MainThreadExecutor.ExecuteOnMainThread(onComplete);
			}
		});
	}

	/// <summary>
	/// On the main thread, the downloaded archive is unpacked and player and temp data are cleared.
	/// The temp save is then pointed at the unpacked files and reloaded. In the main menu the menu
	/// loads the data; during play the open panels and screens are closed and the game restarts.
	/// </summary>
	private void LoadData(byte[] data, Action onComplete)
	{
		MainThreadExecutor.ExecuteOnMainThread(() =>
		{
			var files = CloudSaveHelper.DecompressFiles(data);
			PlayerSaveManager.ClearData();
			ItemDatabase.ClearTemp();
			PlayerSaveManager.ClearTemp();
			ApplicationManager.ChangeTempSaveTo(files.JsonFile, files.Database);
			PlayerSaveManager.Reload();
			var menu = UnityEngine.Object.FindObjectOfType<MainMenuController>();
			if (menu != null)
			{
				menu.Load();
			}
			else
			{
				var palmtop = UnityEngine.Object.FindObjectOfType<Palmtop>();
				if (palmtop != null)
				{
					palmtop.Close();
				}
				if (Inventory.Instance)
				{
					Inventory.Instance.SetActive(false);
				}

				if (Singleton<Equpment>.Instance)
				{
					Singleton<Equpment>.Instance.SetActive(false);
				}

				if (Singleton<DropBag>.Instance)
				{
					Singleton<DropBag>.Instance.SetActive(false);
				}
				if (DeadScreen.Instance)
				{
					DeadScreen.Instance.SetActive(false);
				}
				EventManager.Instance.RestartGame();
			}
			if (onComplete != null)
			{
				onComplete();
			}
		});
	}


	private void Load(string game, Action onComplete)
	{
		EasyMobile.GameServices.SavedGames.OpenWithAutomaticConflictResolution(game, (gameToLoad, loadError) =>
		{
			if (!string.IsNullOrEmpty(loadError))
			{
				UnityEngine.Debug.LogError("Error opening saved game " + loadError);
				// Completion runs on open failure too, so a caller's progress window hides.
				if (onComplete != null)
				{
					MainThreadExecutor.ExecuteOnMainThread(onComplete);
				}
				return;
			}
			EasyMobile.GameServices.SavedGames.ReadSavedGameData(gameToLoad, (savedGame, data, readError) =>
			{
				if (!string.IsNullOrEmpty(readError))
				{
					UnityEngine.Debug.LogError("Error during reading the game " + readError);
					if (onComplete != null)
					{
						MainThreadExecutor.ExecuteOnMainThread(onComplete);
					}
					return;
				}
				LoadData(data, onComplete);
			});

		});


	}
}
