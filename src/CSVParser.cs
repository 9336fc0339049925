using UnityEngine;

public abstract class CSVParser  // 직접 정의한 분석기: Resources의 표(text) 파일을 한 줄씩 Parse에 넘깁니다.
{
	public abstract void Load();

	public abstract bool VarifyKey(string keyValue);

	public abstract void Parse(string[] inputData);

	protected void LoadFile(string fileName)
	{
		TextAsset data = Resources.Load<TextAsset>(fileName);
		string[] lines = data.text.Split('\n');

		for (int i = 1; i < lines.Length; i++)  // 첫 줄은 열 이름
		{
			string line = lines[i].Trim('\r');
			if (line.Trim().Length == 0)
			{
				continue;
			}

			string[] inputData = line.Split(',');
			if (VarifyKey(inputData[0]))
			{
				Parse(inputData);
			}
		}
	}
}
