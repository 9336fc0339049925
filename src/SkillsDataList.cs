/*
 * Holds the skills table in a dictionary keyed by id and answers lookups by that id. Load hands
 * the stored file name to the inherited LoadFile. Parse turns one row of seven fields into a
 * SkillsData entry, and GetSkillsData looks an entry up in that map.
 */
using System;
using System.Globalization;

/// <summary>
/// スキルデータ一覧格納クラス
/// </summary>
public class SkillsDataList : CSVParser
{
	private string _baseFileName;
	private System.Collections.Generic.Dictionary<int, SkillsData> _skillsDataMap;
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public SkillsDataList(string fileName)
	{
		_baseFileName = fileName;
		_skillsDataMap = new System.Collections.Generic.Dictionary<int, SkillsData>();
	}
	
	/// <summary>
	/// CSVファイルの読み込み
	/// </summary>
	public override void Load()
	{
		LoadFile(_baseFileName);
	}
	
	/// <summary>
	/// キーのチェック
	/// </summary>
	/// <param name="keyValue">Key値</param>
	public override bool VarifyKey(string keyValue)
	{
		// Every key value is accepted.
		return true;
	}
	
	/// <summary>
	/// CSV解析処理
	/// </summary>
	/// <param name="inputData">読み込みデータ(文字列)</param>
	public override void Parse(string[] inputData)
	{
			// Fields are read in a fixed order: id, attack, main, coin, skill_id, fire_position,
			// stage_type. A row with fewer than seven fields throws IndexOutOfRangeException.
			int index = 0;
			
			SkillsData data = new SkillsData();
			
			data.id = Convert.ToInt32(inputData[index++]); 
			data.attack = Convert.ToInt32(inputData[index++]); 
			data.main = inputData[index++]; 
			data.coin = Convert.ToInt32(inputData[index++]); 
			data.skill_id = Convert.ToInt32(inputData[index++]); 
			// The invariant culture makes "0.5" parse as one half even where the device locale
			// uses a comma as the decimal separator.
			data.fire_position = float.Parse(inputData[index++], CultureInfo.InvariantCulture); 
			data.stage_type = Convert.ToInt32(inputData[index++]); 
			
			
		// Dictionary.Add throws ArgumentException on a repeated id, so each id may appear only
		// once.
		_skillsDataMap.Add(data.id, data);
	}
	
	/// <summary>
	/// スキルの情報獲得関数
	/// </summary>
	public bool GetSkillsData (int skillsUID, out SkillsData skillsdata)
	{
		// For a missing id, TryGetValue leaves skillsdata null; the id is logged as a warning and
		// false is returned.
		if (!_skillsDataMap.TryGetValue(skillsUID, out skillsdata))
		{
			UnityEngine.Debug.LogWarning("스테이지 정보 없음" + skillsUID);
			return false;
		}
		
		return true;
	}
}
