/*
 * Plays the wave-start sound cues and the level's background music, and stops the cues it played
 * when the object is destroyed. Awake subscribes OnNewWaveComing to two SpawnManager wave events.
 * Each call plays either the last-wave or the new-wave cue and, for wave index 0, starts the
 * level's music. Init must run to create _audioNameList. Until then addAudioName records nothing,
 * and OnDestroy's loop throws and logs the error.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InGameAudioManager : MonoBehaviour
{
	private static InGameAudioManager instance;
	/// <summary>
	/// Resolves lazily: it reuses a GameObject named "InGameAudioManager" if one exists, otherwise
	/// creates one and adds this component to it.
	/// </summary>
	public static InGameAudioManager Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = GameObject.Find("InGameAudioManager");
				if (go == null)
				{
					go = new GameObject("InGameAudioManager");
					instance = go.AddComponent<InGameAudioManager>();
				}
				else
				{
					instance = go.GetComponent<InGameAudioManager>();
				}
			}
			return instance;
		}
	}
	
	private List<string> _audioNameList;
	
	private void Start()
	{
	}
	
	private void Awake()
	{
		SpawnManager.Instance.newWaveEvent += OnNewWaveComing;
		SpawnManager.Instance.startWaveHandy += OnNewWaveComing;
	}
	
	private void Update()
	{
	}
	
	private void OnDestroy()
	{
		try
		{
			foreach (string audioName in _audioNameList)
			{
				AudioManager.Instance.StopPlayByName(audioName);
			}
		}
		catch (Exception e)
		{
			OutLog.Instance.LogError(e.ToString());
		}
	}
	
	private void OnNewWaveComing(int index, Wave wave)
	{
		// The music check runs only in the new-wave branch, so the level music starts when index 0
		// is not also the last wave.
		if (index == SpawnManager.Instance.Waves.Count - 1 && wave != null)
		{
			AudioManager.Instance.Play("UI_HUD_LastWave");
			addAudioName("UI_HUD_LastWave");
		}
		else
		{
			AudioManager.Instance.Play("UI_HUD_NewWave");
			addAudioName("UI_HUD_NewWave");
			PlayBGMusicOnFirstWave(index, 0);
		}
	}
	
	public void PlayBGMusicOnFirstWave(int currentWave, int targetWave)
	{
		if (currentWave == targetWave)
		{
			LevelConfigTable levelTable = (LevelConfigTable)Configurations.Instance.GetTabelByTabelType(ConfigType.LevelConfig);
			LevelConfig levelConfig = levelTable.GetLevelConfigByLevelID(WorldMapController.selectLevelConfig.levelID);
			// Nothing plays when the level has no config row or its fgMusic is empty.
			if (levelConfig != null && levelConfig.fgMusic != string.Empty)
			{
				AudioManager.Instance.Play(levelConfig.fgMusic, true, "BGM", -1);
			}
		}
	}
	
	private void addAudioName(string audioName)
	{
		if (_audioNameList != null && !_audioNameList.Contains(audioName))
		{
			_audioNameList.Add(audioName);
		}
	}
	
	public void Init()
	{
		_audioNameList = new List<string>();
	}
}
