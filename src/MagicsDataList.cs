/*
 * Holds one parsed row per record and looks it up by id. The CSVParser base drives the class
 * through Load, VarifyKey and Parse. Load passes the stored file name to LoadFile, each row given
 * to Parse becomes a MagicsData stored under its id, and GetMagicsData fetches it later.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.Collections.Generic;

public class MagicsData
{
	#region property
	// ID
	public int id{ get; set; }
	
	// 데미지
	public int attack{ get; set; }
	
	// 메인 별똥별
	public string main{ get; set; }

	// 화폐
	public int coin{ get; set; }

	// 화염
	public int fire_id{ get; set; }

	// 화염 위치
	public float fire_position{ get; set; }

	// 메인메뉴 구분
	public int stage_type{ get; set; }
	#endregion
}

public class MagicsDataList : CSVParser
{
	#region member
	private string _baseFileName;
	/// <summary>
	/// Filled only by Parse, and each id may appear only once.
	/// </summary>
	private Dictionary<int, MagicsData> _magicsDataMap = new Dictionary<int, MagicsData>();
	#endregion

	#region constructor
	public MagicsDataList(string fileName)
	{
		_baseFileName = fileName;
	}
	#endregion

	#region CSVParser functions

	// define file name.
	public override void Load()
	{
		LoadFile( _baseFileName );
	}
	
	// override Virtual function.
	// it's File's Keyword. check something.
	public override bool VarifyKey( string keyValue )
	{
		// Accepts every key, so this check skips no row.
		return true;
	}
	// parse all row.
	public override void Parse( string[] inputData )
	{
		// Columns are read in a fixed order: id, attack, main, coin, fire_id, fire_position,
		// stage_type. A row with fewer than seven fields throws IndexOutOfRangeException, and a
		// non-numeric integer field throws FormatException.
		int index = 0;
		
		MagicsData magicsData = new MagicsData();
		magicsData.id = Convert.ToInt32( inputData[index ++] );
		magicsData.attack = Convert.ToInt32( inputData[index ++] );
		magicsData.main = inputData[index ++];
		magicsData.coin = Convert.ToInt32( inputData[index ++] );
		magicsData.fire_id= Convert.ToInt32( inputData[index ++] );
		// The invariant culture makes "1.5" parse as 1.5 whatever the device locale is.
		magicsData.fire_position= float.Parse( inputData[index ++], CultureInfo.InvariantCulture );
		magicsData.stage_type = Convert.ToInt32( inputData[index ++] );

		
		// Add throws ArgumentException if an id repeats.
		_magicsDataMap.Add (magicsData.id, magicsData);
	}
	#endregion

	#region user interface
	public bool GetMagicsData( int magicsUID, out MagicsData magicsdata )
	{
		// On a miss, TryGetValue sets magicsdata to null, a warning is logged and the method
		// returns false.
		if( !_magicsDataMap.TryGetValue( magicsUID ,out magicsdata ) )
		{
			Debug.LogWarning("스테이지 정보 없음" + magicsUID );
			return false;
		}
		return true;
	}
	
	
	#endregion
}
