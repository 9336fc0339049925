/*
 * Holds mob table rows. MobDataList receives each parsed line through Parse, turns it into a
 * MobData and files it by id, so GetStageData can look rows up after Load.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;

public class MobData
{
	public int id { get; set; }
	public float hp { get; set; }
	public float speed { get; set; }
	public int coin_cnt { get; set; }
	public int coin_plus { get; set; }
	/// <summary>
	/// Raw '|'-separated item counts, split later by the enemy scripts.
	/// </summary>
	public string item { get; set; }
	public float body { get; set; }
}

public class MobDataList : CSVParser
{
	string						_baseFileName;
	Dictionary<int, MobData>	_mobDataMap = new Dictionary<int, MobData>();

	public MobDataList(string fileName)
	{
		_baseFileName = fileName;
	}

	public override void Load()
	{
		LoadFile(_baseFileName);
	}

	/// <summary>
	/// Accepts every key.
	/// </summary>
	public override bool VarifyKey(string keyValue)
	{
		return true;
	}

	/// <summary>
	/// Reads seven columns in fixed order: id, hp, speed, coin_cnt, coin_plus, item, body. A
	/// repeated id makes Dictionary.Add throw.
	/// </summary>
	public override void Parse(string[] inputData)
	{
		int index = 0;
		MobData mobData = new MobData();

		mobData.id = Convert.ToInt32(inputData[index++]);
		mobData.hp = float.Parse(inputData[index++], CultureInfo.InvariantCulture);
		mobData.speed = float.Parse(inputData[index++], CultureInfo.InvariantCulture);
		mobData.coin_cnt = Convert.ToInt32(inputData[index++]);
		mobData.coin_plus = Convert.ToInt32(inputData[index++]);
		mobData.item = inputData[index++];
		mobData.body = float.Parse(inputData[index++], CultureInfo.InvariantCulture);
		_mobDataMap.Add(mobData.id, mobData);
	}

	public bool GetStageData(int mobUID, out MobData mobData)
	{
		// For an unknown id, logs a warning, returns false and leaves mobData null.
		if (!_mobDataMap.TryGetValue(mobUID, out mobData))
		{
            Debug.LogWarning("Mob 정보 없음" + mobUID.ToString());
			return false;
		}
		return true;
	}
}
