/*
 * Turns CSV rows into StageData records keyed by stage number and answers lookups by that number.
 * Load passes the stored file name to the base parser's LoadFile, Parse builds one record per row
 * and fills the map, and GetStageData reads that map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StageData
{
	public int stage { get; set; }
	public string wave1 { get; set; }
	public string wave2 { get; set; }
	public string wave3 { get; set; }
	public string wave4 { get; set; }
	public string wave5 { get; set; }
	public string wave6 { get; set; }
	public string boss { get; set; }
	public string trap { get; set; }
	public string name { get; set; }
	public string stage_name { get; set; }
	public string eff { get; set; }
	public string background { get; set; }
	public int levelup_coin { get; set; }
	public int bonus { get; set; }
}

public class StageDataList : CSVParser
{
	string _baseFileName;

	Dictionary<int, StageData> _stageDataMap = new Dictionary<int, StageData>();

	public StageDataList(string fileName)
	{
		_baseFileName = fileName;
	}

	public override void Load()
	{
		LoadFile(_baseFileName);
	}

	/// <summary>
	/// Accepts every key, so no row is rejected at this check.
	/// </summary>
	public override bool VarifyKey(string keyValue)
	{
		return true;
	}

	/// <summary>
	/// Fields are read by position, so a row needs at least 15 fields or indexing throws;
	/// Convert.ToInt32 throws on non-numeric text in the stage, levelup_coin and bonus columns.
	/// </summary>
	public override void Parse(string[] inputData)
	{
		int index = 0;

		StageData data = new StageData();
		data.stage = Convert.ToInt32(inputData[index++]);
		data.wave1 = inputData[index++];
		data.wave2 = inputData[index++];
		data.wave3 = inputData[index++];
		data.wave4 = inputData[index++];
		data.wave5 = inputData[index++];
		data.wave6 = inputData[index++];
		data.boss = inputData[index++];
		data.trap = inputData[index++];

		data.name = inputData[index++];
		data.stage_name = inputData[index++];
		data.eff = inputData[index++];
		data.background = inputData[index++];
		data.levelup_coin = Convert.ToInt32(inputData[index++]);
		data.bonus = Convert.ToInt32(inputData[index++]);

		// Dictionary.Add throws if the same stage number appears twice.
		_stageDataMap.Add(data.stage, data);
	}

	public bool GetStageData(int stageUID, out StageData stageData)
	{
		// On a miss, stageData is left null and a warning naming the requested number is logged.
		if (_stageDataMap.TryGetValue(stageUID, out stageData) == false)
		{
			Debug.LogWarning("스테이지 정보 없음" + stageUID.ToString());
			return false;
		}

		return true;
	}
}
