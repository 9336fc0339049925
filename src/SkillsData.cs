/// <summary>
/// スキル情報格納クラス
/// </summary>
public class SkillsData
{
	public int id {get; set; } 
	public int attack {get; set; } 
	public string main {get; set; } 
	public int coin {get; set; } 
	public int skill_id {get; set; } 
	/// <summary>
	/// Each SkillAct Start adds this value to FirePoint's y to set the height of the effect stage.
	/// </summary>
	public float fire_position {get; set; } 
	public int stage_type {get; set; } 
	
}
