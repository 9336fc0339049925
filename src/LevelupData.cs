/*
 * Holds the level-up table. Each CSV row becomes a LevelupData keyed by its id, and GetLevelupData
 * looks a level up by that id.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LevelupData
{
	public int id { get; set; }
	public int coin { get; set; }
	public int attack { get; set; }		//  pointM	공격력
	public int skill { get; set; }		//  pointA	스킬회피력
	public int critical { get; set; }   //  pointC		치명회피력
}

public class LevelupDataList : CSVParser  // 직접 정의한 분석기 호출
{
	private string _baseFileName;
	private Dictionary<int, LevelupData> _levelupDataMap = new Dictionary<int, LevelupData>();
	
	public LevelupDataList(string fileName)
	{
		_baseFileName = fileName;
	}
	
	public override void Load()
	{
		LoadFile(_baseFileName);
	}
	
	public override bool VarifyKey(string keyValue)
	{
		// Accepts every key.
		return true;
	}
	
	public override void Parse(string[] inputData)  // text 파일의 한 줄(row에 해당되는 text)을 읽어서 inputData에 pass 합니다.
	{
		// Columns are read in the fixed order id, coin, attack, skill, critical. A non-numeric
		// field makes Convert.ToInt32 throw.
		int index = 0;
		LevelupData cLevelupData = new LevelupData();
		
		//id,coin,attack,skill,critical
		cLevelupData.id = Convert.ToInt32(inputData[index++]);
		cLevelupData.coin = Convert.ToInt32(inputData[index++]);
		cLevelupData.attack = Convert.ToInt32(inputData[index++]);
		cLevelupData.skill = Convert.ToInt32(inputData[index++]);
		cLevelupData.critical = Convert.ToInt32(inputData[index++]);
	
		// Dictionary.Add throws on a duplicate id, so each level id must appear only once.
		_levelupDataMap.Add(cLevelupData.id, cLevelupData);
	}
	
	public bool GetLevelupData(int levelupUID, out LevelupData levelupData)
	{
		// On a miss, TryGetValue sets levelupData to null, a warning is logged and false is
		// returned. Callers test either the null or the result.
		if(false == _levelupDataMap.TryGetValue(levelupUID, out levelupData))
		{
			//error				
			Debug.LogWarning("스테이지 정보 없음" + levelupUID);
			return false;
		}
		return true;
	}	
}
