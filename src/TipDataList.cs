/*
 * Reads a tips table through CSVParser. Each row's first column becomes an integer id and its
 * second column the tip text, and both are kept in a map. GetTipData looks an id up in that map
 * and logs a warning and returns false when it is absent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TipData
{
	public int id { get; set; }
	public string tip { get; set; }
}

public class TipDataList : CSVParser
{
	string _baseFileName;

	Dictionary<int, TipData> _tipDataMap = new Dictionary<int, TipData>();

	public TipDataList(string fileName)
	{
		_baseFileName = fileName;
	}

	public override void Load()
	{
		LoadFile(_baseFileName);
	}

	public override bool VarifyKey(string keyValue)
	{
		return true;
	}

	public override void Parse(string[] inputData)
	{
		int index = 0;

		TipData data = new TipData();
		data.id = Convert.ToInt32(inputData[index++]);
		data.tip = inputData[index++];

		// A repeated id makes Dictionary.Add throw, so the ids in the file must be unique.
		_tipDataMap.Add(data.id, data);
	}

	public bool GetTipData(int tipUID, out TipData tipData)
	{
		if (_tipDataMap.TryGetValue(tipUID, out tipData) == false)
		{
			Debug.LogWarning("팁 정보 없음" + tipUID.ToString());
			return false;
		}

		return true;
	}
}
