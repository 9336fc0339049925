/*
 * Loads the item table from a CSV resource into a map keyed by item id and answers lookups by id.
 * Load must run before GetItemsData, because the map starts empty.
 */
using System.Collections.Generic;


public class ItemsData
{
    public int id { get; set; }
    public string name { get; set; }
    public int defense { get; set; }
    public int attack { get; set; }
    public int magic { get; set; }
    public int lucky { get; set; }
    public int critical { get; set; }
    public int coin { get; set; }
    public string type { get; set; }
    public string material { get; set; }
    public int stage_type { get; set; }
}


public class ItemsDataList : CSVParser
{
    private string _baseFileName;
    private Dictionary<int, ItemsData> _itemsDataMap = new Dictionary<int, ItemsData>();

    public ItemsDataList(string fileName)
    {
        _baseFileName = fileName;
    }

    public override void Load()
    {
        LoadFile(_baseFileName);
    }

    /// <summary>
    /// Accepts every key, so no row is filtered at this step.
    /// </summary>
    public override bool VarifyKey(string keyValue)
    {
        return true;
    }

    /// <summary>
    /// Reads eleven columns in fixed order, id first and stage_type last. A non-numeric value in an
    /// integer column makes Convert.ToInt32 throw, and a repeated id makes Dictionary.Add throw.
    /// </summary>
    public override void Parse(string[] inputData)
    {
        int index = 0;

        ItemsData item = new ItemsData();
        item.id = System.Convert.ToInt32(inputData[index++]);
        item.name = inputData[index++];
        item.defense = System.Convert.ToInt32(inputData[index++]);
        item.attack = System.Convert.ToInt32(inputData[index++]);
        item.magic = System.Convert.ToInt32(inputData[index++]);
        item.lucky = System.Convert.ToInt32(inputData[index++]);
        item.critical = System.Convert.ToInt32(inputData[index++]);
        item.coin = System.Convert.ToInt32(inputData[index++]);
        item.type = inputData[index++];
        item.material = inputData[index++];
        item.stage_type = System.Convert.ToInt32(inputData[index++]);
       

        _itemsDataMap.Add(item.id, item);
    }

  


    /// <summary>
    /// Returns false and leaves itemsdata null when the id is not in the map.
    /// </summary>
    public bool GetItemsData(int itemUID, out ItemsData itemsdata)
    {
        if (!_itemsDataMap.TryGetValue(itemUID, out itemsdata))
        {
            return false;
        }
        return true;
    }
}
