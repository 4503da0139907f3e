/*
 * Loads a map texture asynchronously from the LevelMapTextures bundle and assigns it to every map
 * object's material. The tutorial texture is used until the in-game tutorial is complete;
 * otherwise the level config for currLevel names the texture. Callers poll GetProgress and
 * isLoadTextureComplete.
 */
using UnityEngine;

public class LoadMapTextureInGame : MonoBehaviour 
{
	public int currLevel = 0;
	public GameObject[] gobj_Maps ;
	
	private float mProgress = 0;
	public bool isLoadTextureComplete = false;
	
	public void  Load ()
	{
		//在引导关加载地图
		if(!TutorialManager.IsCompleteTutorialOfInGame())
		{
			LoadAssetBundle.Instance.LoadObjectAsyncFromCache ("LevelMapTextures", "maptutorial",  OnMapTextureLoaded, OnProgressChange);
			return;
		}
		
		
		LevelConfigTable csTable = Configurations.Instance.GetTabelByTabelType( ConfigType.LevelConfig ) as LevelConfigTable ;
		LevelConfig csLevelConfig = csTable.GetLevelConfigByLevelID(currLevel);
		
		LoadAssetBundle.Instance.LoadObjectAsyncFromCache ("LevelMapTextures", csLevelConfig.mapTextureName,  OnMapTextureLoaded, OnProgressChange);
	}
	
	private void OnMapTextureLoaded ( object o )
	{
		foreach ( GameObject gobj_Map in gobj_Maps ) 
		{
			// A result that is not a texture becomes null through the as cast.
			gobj_Map.renderer.material.mainTexture = o as Texture2D ;
		}
		
		isLoadTextureComplete = true;
	}
	
	private void OnProgressChange ( float p ) 
	{
		mProgress = p;
	}
	
	public float GetProgress () 
	{
		return mProgress ;
	}
}
