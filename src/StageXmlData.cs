using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;

// Stage file format: what Save() writes and the constructor reads back unchanged. Story stages
// live as TextAssets (Assets/06. Xml/Stage/*.xml, StageMapInfo "Path" without the extension),
// editor files under persistentDataPath ("/11. StageXml/" .xml, "/MyStage/" .usr), user stages in
// UserStage._stageText. Cells are row-major from the bottom row: index = x + y * Width.
//
// <Stage Width="8" Height="8">
//   <Title>First steps</Title>
//   <Background>05. Prefabs/02. Stage/Background/Bg01</Background>   prefab path (may be empty)
//   <GameTime Type="TURN">20</GameTime>                                eGameTimeType name, turns or seconds
//   <Scores>1000,2000,3000</Scores>                                    the three star thresholds
//   <Missions>
//     <Mission Type="CollectBlock" AddData="">1:10,2:10</Mission>      text = StageMission.GetStrMission():
//   </Missions>                                                        "target:count,..." or, for ImageMatch, "id,id,..."
//   <UsingBlocks>1,2,3,4,5,6</UsingBlocks>                             refill blocks and their weights,
//   <UsingBlockRates>1,1,1,1,1,1</UsingBlockRates>                     one rate per block
//   <UseInGameItem>1006,1007</UseInGameItem>                           items allowed in play (may be empty)
//   <UseOutGameItem>1001</UseOutGameItem>                              start power-ups allowed (may be empty)
//   <Pads>10001 10003 ...</Pads>                                       Width*Height pad block indexes, 0 = hole
//   <Layer Index="0">0 0 ...</Layer>                                   Width*Height block strings per layer 0..2,
//   <Layer Index="1">1 2 2[2001] ...</Layer>                           "0" empty, "base[option,...]" composite;
//   <Layer Index="2">0 0 ...</Layer>                                   one line per row
//   <BlockData Layer="1" Pos="10" Owner="Obstacle"><Data>1;2</Data></BlockData>   extra data of a cell's block
//   <ActionObject X="2" Y="5" Index="1041" Data="" />                  2x2 objects, anchored at their top-left cell
//   <SlotFunction Index="2014" X="1" Y="0" AddData="4;0;IN" />         slot links: partner x;y;own end
// </Stage>

/// <summary>
/// One stage: board, pads, the three block layers, missions, limits, scores and what the editor
/// sets. The same object serves the editor (MapTool_Info.GetStage) and play (GameInfo.SD).
/// </summary>
public class StageXmlData
{
	public class SlotFunction
	{
		public int Index;
		public Point Position;
		public string AddData = string.Empty;
	}

	public class ActionObject
	{
		public int X;
		public int Y;
		public int Index;
		public string Data = string.Empty;
	}

	public const int DefaultWidth = 8;
	public const int DefaultHeight = 8;
	public static readonly int[] DefaultPads = new int[] { 10001, 10003 };

	public string fileName = string.Empty;
	/// <summary>
	/// Failing sections of the last editor error check (MapTool_ErrorCheck); sent with a save.
	/// </summary>
	public int errorCount = 0;
	/// <summary>
	/// Set by the editor when a setting popup may have changed the stage; IsChangedData reports it.
	/// </summary>
	public bool isUpdated = false;

	protected string[][] _layers;
	protected SlotFunction[] _slotFunctions = new SlotFunction[0];
	protected List<BlockData> _blockDatas = new List<BlockData>();
	protected List<ActionObject> _actionObjects = new List<ActionObject>();
	protected string _savedText = string.Empty;

	public int Width { get; protected set; }
	public int Height { get; protected set; }
	public string Title { get; set; }
	public string Background { get; set; }
	public eGameTimeType GameTimeType { get; set; }
	public int GameTimeValue { get; set; }
	public int[] Scores { get; set; }
	public StageMission[] StageMissions { get; set; }
	public string[] UsingBlocks { get; set; }
	public string[] UsingBlockRates { get; set; }
	public List<int> UseInGameItem { get; protected set; }
	public List<int> UseOutGameItem { get; protected set; }
	public int[] PadBlocks { get; protected set; }

	public SlotFunction[] SlotFunctions
	{
		get { return _slotFunctions; }
		set { _slotFunctions = (null != value) ? value : new SlotFunction[0]; }
	}

	public List<ActionObject> ActionObjects
	{
		get { return _actionObjects; }
	}

	/// <summary>
	/// The file name without folder and extension, or the title for a stage not saved yet.
	/// </summary>
	public string Name
	{
		get { return string.IsNullOrEmpty(fileName) ? Title : Path.GetFileNameWithoutExtension(fileName); }
	}

	/// <summary>
	/// "" makes a blank stage; text starting with '<' is a stage file's text; anything else is the
	/// path of a stage file (a missing file gives a blank stage). A new object reads unchanged.
	/// </summary>
	public StageXmlData(string source)
	{
		Init();

		string text = (null != source) ? source.TrimStart('\uFEFF', ' ', '\t', '\r', '\n') : string.Empty;
		if (0 < text.Length && '<' != text[0])
		{
			fileName = source;
			text = File.Exists(source) ? File.ReadAllText(source) : string.Empty;
		}

		if (0 < text.Trim().Length)
		{
			Load(text);
		}

		ChangeComplete();
	}

	/// <summary>
	/// The star thresholds of the stage file at a resource path (StageMapInfo "Path"); empty when
	/// the file is missing.
	/// </summary>
	public static int[] GetScores(string path)
	{
		TextAsset asset = Singleton<ResourceLoader>.Instance.GetAsset<TextAsset>(path, false);
		if (null == asset || string.IsNullOrEmpty(asset.text))
		{
			return new int[0];
		}
		return new StageXmlData(asset.text).Scores;
	}

	/// <summary>
	/// Back to a blank 8x8 stage: every cell a pad (10001/10003 alternating), no blocks, one empty
	/// CollectBlock mission, 20 turns, the six basic blocks at rate 1. The file name is kept.
	/// </summary>
	public void Init()
	{
		Width = DefaultWidth;
		Height = DefaultHeight;
		Title = string.Empty;
		Background = string.Empty;
		GameTimeType = eGameTimeType.TURN;
		GameTimeValue = 20;
		Scores = new int[] { 1000, 2000, 3000 };
		StageMissions = new StageMission[] { new StageMission() };
		UsingBlocks = new string[] { "1", "2", "3", "4", "5", "6" };
		UsingBlockRates = new string[] { "1", "1", "1", "1", "1", "1" };
		UseInGameItem = new List<int>();
		UseOutGameItem = new List<int>();

		PadBlocks = new int[Width * Height];
		for (int y = 0; y < Height; ++y)
		{
			for (int x = 0; x < Width; ++x)
			{
				PadBlocks[x + y * Width] = DefaultPads[(x + y) % DefaultPads.Length];
			}
		}

		_layers = new string[3][];
		for (int layer = 0; layer < _layers.Length; ++layer)
		{
			_layers[layer] = NewLayer();
		}

		_slotFunctions = new SlotFunction[0];
		_blockDatas.Clear();
		_actionObjects.Clear();
		errorCount = 0;
	}

	#region layers
	/// <summary>
	/// The live block strings of a layer (0..2), Width*Height of them; writing into the array
	/// changes the stage.
	/// </summary>
	public string[] GetLayerBlocks(int layer)
	{
		return _layers[layer];
	}

	/// <summary>
	/// Takes the three layers from the board as it stands (the editor places blocks on the board
	/// first) and drops slot functions whose block is no longer there.
	/// </summary>
	public void UpdateBlockData()
	{
		BlockManager blockMgr = InstanceAvatar.Get<BlockManager>();
		if (null == blockMgr || null == blockMgr.GetLayer(_layers.Length - 1))
		{
			return;
		}

		for (int layer = 0; layer < _layers.Length; ++layer)
		{
			string[] blocks = blockMgr.GetLayerBlockStr(layer);
			if (blocks.Length == Width * Height)
			{
				_layers[layer] = blocks;
			}
		}

		List<SlotFunction> kept = new List<SlotFunction>();
		foreach (SlotFunction func in _slotFunctions)
		{
			if (HasIndexAt(func.Position.x, func.Position.y, func.Index))
			{
				kept.Add(func);
			}
		}
		_slotFunctions = kept.ToArray();
	}

	/// <summary>
	/// Removes every block holding index (also from the board), its slot functions and action
	/// objects.
	/// </summary>
	public void DeleteBlocksByIndex(int index)
	{
		BlockManager blockMgr = InstanceAvatar.Get<BlockManager>();
		for (int layer = 0; layer < _layers.Length; ++layer)
		{
			string[] blocks = _layers[layer];
			for (int i = 0; i < blocks.Length; ++i)
			{
				if (false == HasIndex(blocks[i], index))
					continue;

				blocks[i] = "0";
				if (null != blockMgr)
				{
					Block block = blockMgr.GetBlock(i % Width, i / Width, layer);
					if (null != block && HasIndex(block.StrBlock, index))
					{
						blockMgr.DeleteBlock(block.X, block.Y, layer);
					}
				}
			}
		}

		List<SlotFunction> kept = new List<SlotFunction>();
		foreach (SlotFunction func in _slotFunctions)
		{
			if (func.Index != index)
				kept.Add(func);
		}
		_slotFunctions = kept.ToArray();

		_actionObjects.RemoveAll(obj => obj.Index == index);
	}

	/// <summary>
	/// How many cells (all layers) and action objects hold the block index.
	/// </summary>
	public int GetCountBlock(int index)
	{
		int count = 0;
		foreach (string[] blocks in _layers)
		{
			foreach (string block in blocks)
			{
				if (HasIndex(block, index))
					++count;
			}
		}
		foreach (ActionObject obj in _actionObjects)
		{
			if (obj.Index == index)
				++count;
		}
		return count;
	}

	protected bool HasIndexAt(int x, int y, int index)
	{
		if (0 > x || Width <= x || 0 > y || Height <= y)
			return false;
		foreach (string[] blocks in _layers)
		{
			if (HasIndex(blocks[x + y * Width], index))
				return true;
		}
		return false;
	}

	/// <summary>
	/// Whether a block string ("2", "2[3,4]") holds the index.
	/// </summary>
	protected static bool HasIndex(string strBlock, int index)
	{
		if (string.IsNullOrEmpty(strBlock))
			return false;
		string key = index.ToString();
		foreach (string part in Block.GetIndexArray(strBlock))
		{
			if (part.Trim() == key)
				return true;
		}
		return false;
	}

	protected string[] NewLayer()
	{
		string[] blocks = new string[Width * Height];
		for (int i = 0; i < blocks.Length; ++i)
		{
			blocks[i] = "0";
		}
		return blocks;
	}
	#endregion

	#region pads
	public int GetEmptyPad()
	{
		int count = 0;
		foreach (int pad in PadBlocks)
		{
			if (0 == pad)
				++count;
		}
		return count;
	}

	/// <summary>
	/// Pads on the top row: the cells where new blocks come in.
	/// </summary>
	public int GetMinimumCreateBlackPos()
	{
		int count = 0;
		for (int x = 0; x < Width; ++x)
		{
			if (isInPad(x, Height - 1))
				++count;
		}
		return count;
	}

	public bool isInPad(int x, int y)
	{
		if (0 > x || Width <= x || 0 > y || Height <= y)
			return false;
		return 0 != PadBlocks[x + y * Width];
	}

	/// <summary>
	/// Adds a pad (pads alternate by cell, as a checkerboard) or makes a hole, on the board too.
	/// </summary>
	public void ChangePad(int x, int y, int[] pads, int width, bool add)
	{
		int index = x + y * width;
		if (0 > x || width <= x || 0 > index || PadBlocks.Length <= index)
			return;

		int pad = (add && null != pads && 0 < pads.Length) ? pads[(x + y) % pads.Length] : 0;
		PadBlocks[index] = pad;

		StageSlotManager padMgr = InstanceAvatar.Get<StageSlotManager>();
		if (null != padMgr)
		{
			padMgr.SetPad(x, y, pad);
		}
	}
	#endregion

	#region block data and action objects
	/// <summary>
	/// The data of the block at (layer, pos) with that owner attribute, made when missing.
	/// </summary>
	public BlockData AddBlockData(int layer, int pos, Block.eAttribute owner)
	{
		BlockData data = GetBlockData(layer, pos, owner);
		if (null == data)
		{
			data = new BlockData();
			data.layer = layer;
			data.pos = pos;
			data.owner = owner;
			_blockDatas.Add(data);
		}
		return data;
	}

	public BlockData GetBlockData(int layer, int pos, Block.eAttribute owner)
	{
		foreach (BlockData data in _blockDatas)
		{
			if (data.layer == layer && data.pos == pos && data.owner == owner)
				return data;
		}
		return null;
	}

	public void RemoveBlockData(int layer, int pos)
	{
		_blockDatas.RemoveAll(data => data.layer == layer && data.pos == pos);
	}

	public void ClearBlockData()
	{
		_blockDatas.Clear();
	}

	public void AddActionObject(int x, int y, int index, string data)
	{
		RemoveActionObject(x, y);

		ActionObject obj = new ActionObject();
		obj.X = x;
		obj.Y = y;
		obj.Index = index;
		obj.Data = (null != data) ? data : string.Empty;
		_actionObjects.Add(obj);
	}

	/// <summary>
	/// The action object anchored at (x, y), or null (also outside the board).
	/// </summary>
	public ActionObject GetActionObject(int x, int y)
	{
		foreach (ActionObject obj in _actionObjects)
		{
			if (obj.X == x && obj.Y == y)
				return obj;
		}
		return null;
	}

	public void RemoveActionObject(int x, int y)
	{
		_actionObjects.RemoveAll(obj => obj.X == x && obj.Y == y);
	}
	#endregion

	#region change tracking
	/// <summary>
	/// True when the stage differs from its last load or ChangeComplete, or an editor popup set
	/// isUpdated.
	/// </summary>
	public bool IsChangedData()
	{
		return isUpdated || ToXml() != _savedText;
	}

	/// <summary>
	/// The stage as it stands becomes the unchanged state.
	/// </summary>
	public void ChangeComplete()
	{
		isUpdated = false;
		_savedText = ToXml();
	}
	#endregion

	#region save and load
	/// <summary>
	/// The stage file text; also written to fileName when that is a full path (editor files).
	/// </summary>
	public string Save()
	{
		string text = ToXml();
		if (false == string.IsNullOrEmpty(fileName) && Path.IsPathRooted(fileName))
		{
			string dir = Path.GetDirectoryName(fileName);
			if (false == string.IsNullOrEmpty(dir) && false == Directory.Exists(dir))
			{
				Directory.CreateDirectory(dir);
			}
			File.WriteAllText(fileName, text);
		}
		return text;
	}

	public string ToXml()
	{
		StringBuilder sb = new StringBuilder();
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Indent = true;
		settings.IndentChars = "\t";
		settings.OmitXmlDeclaration = true;
		settings.NewLineChars = "\n";

		using (XmlWriter w = XmlWriter.Create(sb, settings))
		{
			w.WriteStartElement("Stage");
			w.WriteAttributeString("Width", Str(Width));
			w.WriteAttributeString("Height", Str(Height));

			w.WriteElementString("Title", Title);
			w.WriteElementString("Background", Background);

			w.WriteStartElement("GameTime");
			w.WriteAttributeString("Type", GameTimeType.ToString());
			w.WriteString(Str(GameTimeValue));
			w.WriteEndElement();

			w.WriteElementString("Scores", Join(Scores));

			w.WriteStartElement("Missions");
			foreach (StageMission mission in StageMissions)
			{
				w.WriteStartElement("Mission");
				w.WriteAttributeString("Type", mission.MissionType.ToString());
				w.WriteAttributeString("AddData", mission.AddData);
				w.WriteString(mission.GetStrMission());
				w.WriteEndElement();
			}
			w.WriteEndElement();

			w.WriteElementString("UsingBlocks", string.Join(",", UsingBlocks));
			w.WriteElementString("UsingBlockRates", string.Join(",", UsingBlockRates));
			w.WriteElementString("UseInGameItem", Join(UseInGameItem));
			w.WriteElementString("UseOutGameItem", Join(UseOutGameItem));

			string[] pads = new string[PadBlocks.Length];
			for (int i = 0; i < pads.Length; ++i)
			{
				pads[i] = Str(PadBlocks[i]);
			}
			w.WriteElementString("Pads", Rows(pads));

			for (int layer = 0; layer < _layers.Length; ++layer)
			{
				w.WriteStartElement("Layer");
				w.WriteAttributeString("Index", Str(layer));
				w.WriteString(Rows(_layers[layer]));
				w.WriteEndElement();
			}

			foreach (BlockData data in _blockDatas)
			{
				w.WriteStartElement("BlockData");
				w.WriteAttributeString("Layer", Str(data.layer));
				w.WriteAttributeString("Pos", Str(data.pos));
				w.WriteAttributeString("Owner", data.owner.ToString());
				foreach (string item in data.datas)
				{
					w.WriteElementString("Data", item);
				}
				w.WriteEndElement();
			}

			foreach (ActionObject obj in _actionObjects)
			{
				w.WriteStartElement("ActionObject");
				w.WriteAttributeString("X", Str(obj.X));
				w.WriteAttributeString("Y", Str(obj.Y));
				w.WriteAttributeString("Index", Str(obj.Index));
				w.WriteAttributeString("Data", obj.Data);
				w.WriteEndElement();
			}

			foreach (SlotFunction func in _slotFunctions)
			{
				w.WriteStartElement("SlotFunction");
				w.WriteAttributeString("Index", Str(func.Index));
				w.WriteAttributeString("X", Str(func.Position.x));
				w.WriteAttributeString("Y", Str(func.Position.y));
				w.WriteAttributeString("AddData", func.AddData);
				w.WriteEndElement();
			}

			w.WriteEndElement();
		}
		return sb.ToString();
	}

	/// <summary>
	/// Reads a stage file's text over the blank stage; elements left out keep the blank values.
	/// </summary>
	protected void Load(string text)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(text);
		XmlElement root = doc.DocumentElement;

		Width = Int(root.GetAttribute("Width"), DefaultWidth);
		Height = Int(root.GetAttribute("Height"), DefaultHeight);

		Title = Text(root, "Title", string.Empty);
		Background = Text(root, "Background", string.Empty);

		XmlElement time = root["GameTime"];
		if (null != time)
		{
			GameTimeType = (eGameTimeType)Enum.Parse(typeof(eGameTimeType), time.GetAttribute("Type"), true);
			GameTimeValue = Int(time.InnerText, 0);
		}

		if (null != root["Scores"])
		{
			Scores = Ints(root["Scores"].InnerText).ToArray();
		}

		XmlElement missions = root["Missions"];
		if (null != missions)
		{
			List<StageMission> list = new List<StageMission>();
			foreach (XmlElement node in missions.GetElementsByTagName("Mission"))
			{
				list.Add(ReadMission(node));
			}
			StageMissions = list.ToArray();
		}

		if (null != root["UsingBlocks"])
		{
			UsingBlocks = Split(root["UsingBlocks"].InnerText, ',');
			UsingBlockRates = Split(Text(root, "UsingBlockRates", string.Empty), ',');
		}
		UseInGameItem = Ints(Text(root, "UseInGameItem", string.Empty));
		UseOutGameItem = Ints(Text(root, "UseOutGameItem", string.Empty));

		PadBlocks = new int[Width * Height];
		string[] pads = Cells(Text(root, "Pads", null));
		for (int i = 0; i < PadBlocks.Length; ++i)
		{
			PadBlocks[i] = (null != pads) ? Int(pads[i], 0) : DefaultPads[(i % Width + i / Width) % DefaultPads.Length];
		}

		_layers = new string[3][];
		for (int layer = 0; layer < _layers.Length; ++layer)
		{
			_layers[layer] = NewLayer();
		}
		foreach (XmlElement node in root.GetElementsByTagName("Layer"))
		{
			string[] cells = Cells(node.InnerText);
			int layer = Int(node.GetAttribute("Index"), -1);
			if (0 <= layer && layer < _layers.Length && null != cells)
			{
				_layers[layer] = cells;
			}
		}

		foreach (XmlElement node in root.GetElementsByTagName("BlockData"))
		{
			BlockData data = AddBlockData(Int(node.GetAttribute("Layer"), 0), Int(node.GetAttribute("Pos"), 0),
				(Block.eAttribute)Enum.Parse(typeof(Block.eAttribute), node.GetAttribute("Owner")));
			data.datas.Clear();
			foreach (XmlElement item in node.GetElementsByTagName("Data"))
			{
				data.datas.Add(item.InnerText);
			}
		}

		foreach (XmlElement node in root.GetElementsByTagName("ActionObject"))
		{
			AddActionObject(Int(node.GetAttribute("X"), 0), Int(node.GetAttribute("Y"), 0),
				Int(node.GetAttribute("Index"), 0), node.GetAttribute("Data"));
		}

		List<SlotFunction> funcs = new List<SlotFunction>();
		foreach (XmlElement node in root.GetElementsByTagName("SlotFunction"))
		{
			SlotFunction func = new SlotFunction();
			func.Index = Int(node.GetAttribute("Index"), 0);
			func.Position = new Point(Int(node.GetAttribute("X"), 0), Int(node.GetAttribute("Y"), 0));
			func.AddData = node.GetAttribute("AddData");
			funcs.Add(func);
		}
		_slotFunctions = funcs.ToArray();
	}

	protected static StageMission ReadMission(XmlElement node)
	{
		StageMission mission = new StageMission();
		mission.MissionType = (StageMission.eMissionType)Enum.Parse(typeof(StageMission.eMissionType), node.GetAttribute("Type"));
		foreach (string part in Split(node.InnerText, ','))
		{
			if (StageMission.eMissionType.ImageMatch == mission.MissionType)
			{
				mission.SetOrderedTarget(Int(part, 0));
			}
			else
			{
				string[] pair = part.Split(':');
				mission.SetTargetCount(Int(pair[0], 0), (1 < pair.Length) ? Int(pair[1], 0) : 0);
			}
		}
		mission.AddData = node.GetAttribute("AddData");
		return mission;
	}

	/// <summary>
	/// Width*Height cells separated by white space, or null when the count does not match.
	/// </summary>
	protected string[] Cells(string text)
	{
		if (null == text)
			return null;
		string[] cells = text.Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
		if (cells.Length != Width * Height)
		{
			Debug.LogWarning(string.Format("StageXmlData : {0} cells, {1} expected", cells.Length, Width * Height));
			return null;
		}
		return cells;
	}

	/// <summary>
	/// One line per board row, cells separated by a space.
	/// </summary>
	protected string Rows(string[] cells)
	{
		StringBuilder sb = new StringBuilder();
		for (int y = 0; y < Height; ++y)
		{
			sb.Append('\n');
			for (int x = 0; x < Width; ++x)
			{
				if (0 < x)
					sb.Append(' ');
				sb.Append(cells[x + y * Width]);
			}
		}
		sb.Append('\n');
		return sb.ToString();
	}

	protected static string Text(XmlElement root, string name, string def)
	{
		XmlElement node = root[name];
		return (null != node) ? node.InnerText : def;
	}

	protected static string[] Split(string text, char separator)
	{
		List<string> result = new List<string>();
		foreach (string part in text.Split(separator))
		{
			if (0 < part.Trim().Length)
				result.Add(part.Trim());
		}
		return result.ToArray();
	}

	protected static List<int> Ints(string text)
	{
		List<int> result = new List<int>();
		foreach (string part in Split(text, ','))
		{
			result.Add(Int(part, 0));
		}
		return result;
	}

	protected static int Int(string text, int def)
	{
		int value;
		return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : def;
	}

	protected static string Str(int value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	protected static string Join(IEnumerable<int> values)
	{
		List<string> parts = new List<string>();
		foreach (int value in values)
		{
			parts.Add(Str(value));
		}
		return string.Join(",", parts.ToArray());
	}
	#endregion
}
