// Stand-in for Fungus's Flowchart: the blocks are scene data and are not run; ExecuteBlock records
// the block asked for.
using System.Collections.Generic;
using UnityEngine;

namespace Fungus
{
	public class Flowchart : MonoBehaviour
	{
		public List<string> executed = new List<string>();

		public bool ExecuteBlock(string blockName)
		{
			executed.Add(blockName);
			return true;
		}
	}
}
