/*
 * Loads game configuration from XML files and one DataMgr table into in-memory maps and static
 * settings, and answers lookups over them. Init runs the loaders in a fixed order: preload list,
 * colors, ball types, global game values, skills, damage relations and tutorial data. Map layouts
 * are not loaded by Init; GetMap parses them on first request and caches them in m_MapData. Each
 * XML loader walks the ArrayList of Hashtables returned by XMLHandler, matches a root node name
 * and reads attributes from its child nodes. Parse errors are caught, logged and turned into a
 * false result that Init ignores, and getters return null, white or 1 when an entry is missing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Schema;
using System.Xml.Serialization;
using UnityEngine;

namespace MB
{
	/// <summary>
	/// No method clears the dictionaries. A second Init would log duplicates for ball types,
	/// skills, attribute factors and rookie entries while keeping the first ones, overwrite preload
	/// entries, and append turn colors again.
	/// </summary>
	internal class MBCfg : Singleton<MBCfg>
	{
		/// <summary>
		/// Prefix that LoadMap puts before map file names such as map0007. It is public and static,
		/// so changing it redirects every later lazy map load.
		/// </summary>
		public static string s_MapPath = "/StreamingAssets/xml/data/maps/";

		/// <summary>
		/// Factors indexed by the ones digit of a killer id, set from the relation file. It stays
		/// null until then, and GetKillerFactor returns 1 in that case.
		/// </summary>
		private ArrayList m_KillerFactor;

		/// <summary>
		/// Indexed directly by star count; null until the relation file supplies a star node, in
		/// which case GetStarFactor returns 1.
		/// </summary>
		private ArrayList m_StarFactor;

		private ArrayList m_StarStepFactor;

		/// <summary>
		/// Keyed by prefab name; a later entry with the same prefab replaces the earlier one.
		/// </summary>
		private Dictionary<string, PreLoadData> m_preloadMap = new Dictionary<string, PreLoadData>();

		/// <summary>
		/// Filled lazily by GetBallData, one object per requested id. No loader in this class
		/// writes to it.
		/// </summary>
		private Dictionary<int, BallData> m_objDataMap = new Dictionary<int, BallData>();

		/// <summary>
		/// Ball types keyed by id; when a table has a repeated id, the first row is kept.
		/// </summary>
		private Dictionary<int, BallTypeData> m_objTypeMap = new Dictionary<int, BallTypeData>();

		/// <summary>
		/// Each key object carries id, wall and mapbg. Each value is the list of battles, and each
		/// battle is an ArrayList of BallMapData. Every lookup scans entries by Key.id rather than
		/// relying on the dictionary's own key matching.
		/// </summary>
		private Dictionary<BallMapKey, ArrayList> m_MapData = new Dictionary<BallMapKey, ArrayList>();

		/// <summary>
		/// Skills keyed by idSkill; for a repeated id the first node read is kept.
		/// </summary>
		private Dictionary<int, SkillParam> m_MapSkill = new Dictionary<int, SkillParam>();

		/// <summary>
		/// Turn thresholds with colors, kept in file order and only ever appended to.
		/// </summary>
		private ArrayList m_turncolorArr = new ArrayList();

		/// <summary>
		/// Colors indexed by life value; LoadLifeColor replaces the whole list.
		/// </summary>
		private ArrayList m_lifecolorArr = new ArrayList();

		/// <summary>
		/// Attribute type mapped to a list of factors, indexed by the opposing type.
		/// </summary>
		private Dictionary<int, ArrayList> m_MapAttrFactor = new Dictionary<int, ArrayList>();

		private Dictionary<int, BattleRookieAttr> m_MapBattleRookie = new Dictionary<int, BattleRookieAttr>();

		/// <summary>
		/// Tutorial id mapped to its ordered list of LogicRookieNode steps.
		/// </summary>
		private Dictionary<int, ArrayList> m_MapLogicRookie = new Dictionary<int, ArrayList>();

		/// <summary>
		/// Parses the comma-separated value attribute into an ArrayList of boxed floats, so
		/// "1,1.5,0.5" gives [1, 1.5, 0.5]. A node without value yields null, which the factor
		/// getters read as "use 1". A non-numeric item throws FormatException out to the caller's
		/// try.
		/// </summary>
		private ArrayList GetArray(Hashtable val)
		{
			if (!val.Contains("value"))
			{
				return null;
			}
			string text = (string)val["value"];
			text.Trim();
			string[] array = text.Split(new char[]
			{
				','
			});
			if (array.Length <= 0)
			{
				return null;
			}
			ArrayList arrayList = new ArrayList();
			for (int i = 0; i < array.Length; i++)
			{
				// float.Parse uses the current culture, so the decimal separator in the file has
				// to match it.
				arrayList.Add(float.Parse(array[i]));
			}
			return arrayList;
		}

		/// <summary>
		/// The loaders' results are discarded, so a failed file only leaves its tables empty or
		/// partly filled. LoadPreLoad, LoadColor, LoadRelation and LoadRookie read their file
		/// before entering their own try. An exception thrown by that read leaves Init, and the
		/// loaders after it are skipped.
		/// </summary>
		public void Init()
		{
			this.LoadPreLoad("/StreamingAssets/xml/data/preload");
			this.LoadColor("/StreamingAssets/xml/data/color");
			// "ball" is a DataMgr table name, not a file path. LoadBallType has no try of its own,
			// so a failing row is caught and logged here.
			try
			{
				this.LoadBallType("ball");
			}
			catch (Exception ex)
			{
				Debug.LogError("Error: [ball]XML load faild!! Msg:" + ex.Message);
			}
			this.LoadGame("/StreamingAssets/xml/data/game");
			this.LoadSkill("/StreamingAssets/xml/data/skill");
			this.LoadRelation("/StreamingAssets/xml/data/adrelation");
			this.LoadRookie("/StreamingAssets/xml/data/rookie");
		}

		/// <summary>
		/// Fills m_preloadMap from the children of preload roots. Children without a prefab
		/// attribute are skipped, and the other attributes are optional. The indexer is used
		/// instead of Add, so a repeated prefab replaces the earlier entry rather than throwing. A
		/// bad num stops the loop and returns false, but entries already stored are kept.
		/// </summary>
		private bool LoadPreLoad(string filePath)
		{
			ArrayList arrayList = XMLHandler.LoadPersistentXmL(filePath);
			if (arrayList.Count <= 0)
			{
				return false;
			}
			try
			{
				foreach (Hashtable hashtable in arrayList)
				{
					// Only roots named preload are read; other roots in the same file are ignored.
					if (!(hashtable[XMLHandler.NODE_NAME] as string != "preload"))
					{
						if (hashtable.ContainsKey(XMLHandler.NODES))
						{
							ArrayList nodes = hashtable[XMLHandler.NODES] as ArrayList;
							foreach (Hashtable entry in nodes)
							{
								PreLoadData preLoadData = new PreLoadData();
								if (entry.Contains("prefab"))
								{
									preLoadData.prefab = (string)entry["prefab"];
									if (entry.Contains("asset"))
									{
										preLoadData.strAsset = (string)entry["asset"];
									}
									if (entry.Contains("num"))
									{
										preLoadData.num = int.Parse((string)entry["num"]);
									}
									if (entry.Contains("script"))
									{
										preLoadData.script = (string)entry["script"];
									}
									this.m_preloadMap[preLoadData.prefab] = preLoadData;
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("Error: [" + filePath + "]XML load faild!! Msg:" + ex.Message);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns the live dictionary, so changes made by a caller are seen by every later caller.
		/// </summary>
		public Dictionary<string, PreLoadData> GetPreLoadData()
		{
			return this.m_preloadMap;
		}

		private bool LoadBall(string filePath)
		{
			return true;
		}

		private void LoadBallData(ArrayList data)
		{
		}

		/// <summary>
		/// Never returns null. An unknown id gets a new BallData holding only that id, and it is
		/// cached, so later calls for the same id return the same object. GetSkillPower relies on
		/// this when it asks for id * 1000.
		/// </summary>
		public BallData GetBallData(int id)
		{
			if (!this.m_objDataMap.ContainsKey(id))
			{
				BallData ballData = new BallData();
				ballData.id = id;
				this.m_objDataMap[id] = ballData;
				return ballData;
			}
			return this.m_objDataMap[id];
		}

		/// <summary>
		/// Builds one BallTypeData for each row of the DataMgr table named by the argument. Every
		/// column except id is optional and leaves its field at the default when absent.
		/// </summary>
		private void LoadBallType(string filePath)
		{
			Dictionary<int, Hashtable> dataMap = DataMgr.Instance().GetDataMap(filePath);
			foreach (KeyValuePair<int, Hashtable> current in dataMap)
			{
				Hashtable value = current.Value;
				if (value.Contains("id"))
				{
					BallTypeData ballTypeData = new BallTypeData();
					// Rows without an id are skipped. Every present column must parse as a number
					// where one is expected, or the exception leaves this method for the try in
					// Init, and the rows after it are not loaded.
					ballTypeData.id = int.Parse((string)value["id"]);
					if (value.Contains("attack_type"))
					{
						ballTypeData.bouncetype = int.Parse((string)value["attack_type"]);
					}
					if (value.Contains("radius"))
					{
						ballTypeData.radius = float.Parse((string)value["radius"]);
					}
					if (value.Contains("drag"))
					{
						ballTypeData.fDrag = float.Parse((string)value["drag"]);
					}
					if (value.Contains("adtype"))
					{
						// The two digits are split into attack and defence types: 23 gives atkType
						// 2 and defType 3, while 7 gives atkType 0 and defType 7.
						int nAdType = int.Parse((string)value["adtype"]);
						ballTypeData.atkType = nAdType / 10;
						ballTypeData.defType = nAdType % 10;
					}
					if (value.Contains("base_type"))
					{
						ballTypeData.attrType = int.Parse((string)value["base_type"]);
					}
					if (value.Contains("race"))
					{
						ballTypeData.race = int.Parse((string)value["race"]);
					}
					if (value.Contains("atlas"))
					{
						ballTypeData.atlas = (string)value["atlas"];
					}
					// icon_atlas is read after atlas, so when a row has both columns, icon_atlas
					// decides the stored atlas.
					if (value.Contains("icon_atlas"))
					{
						ballTypeData.atlas = (string)value["icon_atlas"];
					}
					if (value.Contains("icon"))
					{
						ballTypeData.icon = (string)value["icon"];
					}
					if (value.Contains("pic"))
					{
						ballTypeData.strBig = (string)value["pic"];
					}
					if (value.Contains("ballimg"))
					{
						ballTypeData.strBall = (string)value["ballimg"];
					}
					if (value.Contains("life"))
					{
						ballTypeData.hp = float.Parse((string)value["life"]);
					}
					if (value.Contains("life_step"))
					{
						ballTypeData.hpstep = float.Parse((string)value["life_step"]);
					}
					if (value.Contains("attack"))
					{
						ballTypeData.attack = float.Parse((string)value["attack"]);
					}
					if (value.Contains("attack_step"))
					{
						ballTypeData.atkstep = float.Parse((string)value["attack_step"]);
					}
					if (value.Contains("speed"))
					{
						ballTypeData.speed = float.Parse((string)value["speed"]);
					}
					if (value.Contains("speed_step"))
					{
						ballTypeData.speedstep = float.Parse((string)value["speed_step"]);
					}
					if (value.Contains("max_lv"))
					{
						ballTypeData.maxLv = int.Parse((string)value["max_lv"]);
					}
					if (value.Contains("attr_type"))
					{
						ballTypeData.growtype = int.Parse((string)value["attr_type"]);
					}
					if (value.Contains("killer"))
					{
						ballTypeData.killer = int.Parse((string)value["killer"]);
					}
					if (value.Contains("star"))
					{
						ballTypeData.star = int.Parse((string)value["star"]);
					}
					// One list first collects friend_skill1/2 and then, after Clear, skill1/2.
					// Each array holds only the columns present, so it has zero to two entries.
					// Its first element comes from skill2 when skill1 is absent.
					ArrayList arrayList = new ArrayList();
					if (value.Contains("friend_skill1"))
					{
						arrayList.Add(int.Parse((string)value["friend_skill1"]));
					}
					if (value.Contains("friend_skill2"))
					{
						arrayList.Add(int.Parse((string)value["friend_skill2"]));
					}
					ballTypeData.idFriendSkill = NGUITools.ToArray<int>(arrayList);
					arrayList.Clear();
					if (value.Contains("skill1"))
					{
						arrayList.Add(int.Parse((string)value["skill1"]));
					}
					if (value.Contains("skill2"))
					{
						arrayList.Add(int.Parse((string)value["skill2"]));
					}
					ballTypeData.idOffSkill = NGUITools.ToArray<int>(arrayList);
					// A repeated id is logged and the row is dropped, keeping the first one.
					if (this.m_objTypeMap.ContainsKey(ballTypeData.id))
					{
						Debug.LogError("LoadSoldierType[" + ballTypeData.id + "] 重复!");
					}
					else
					{
						this.m_objTypeMap.Add(ballTypeData.id, ballTypeData);
					}
				}
			}
		}

		public BallTypeData GetBallTypeData(int id)
		{
			if (!this.m_objTypeMap.ContainsKey(id))
			{
				return null;
			}
			return this.m_objTypeMap[id];
		}

		/// <summary>
		/// Linear scan over the loaded maps. On a duplicate id it logs and returns true, and
		/// LoadMap then skips that whole Map node, so the layout loaded first for an id stays.
		/// </summary>
		private bool CheckMapKey(int id)
		{
			foreach (KeyValuePair<BallMapKey, ArrayList> current in this.m_MapData)
			{
				if (current.Key.id == id)
				{
					Debug.LogError("LoadMap map id[" + id + "] 重复!");
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Parses one map file under s_MapPath. The expected nesting is a Map root, then Map
		/// children carrying id, wall and mapbg, then battle children, then ball nodes that may
		/// hold guard children. Each battle becomes an ArrayList of BallMapData, appended to the
		/// map's list in file order, so index 0 is the first battle.
		/// </summary>
		private bool LoadMap(string filePath)
		{
			ArrayList arrayList = XMLHandler.LoadPersistentXmL(MBCfg.s_MapPath + filePath);
			if (arrayList.Count <= 0)
			{
				return false;
			}
			try
			{
				foreach (Hashtable hashtable in arrayList)
				{
					if (!(hashtable[XMLHandler.NODE_NAME] as string != "Map"))
					{
						if (hashtable.ContainsKey(XMLHandler.NODES))
						{
							ArrayList nodes = hashtable[XMLHandler.NODES] as ArrayList;
							foreach (Hashtable mapNode in nodes)
							{
								if (!(mapNode[XMLHandler.NODE_NAME] as string != "Map"))
								{
									BallMapKey ballMapKey = new BallMapKey();
									if (mapNode.Contains("id"))
									{
										ballMapKey.id = int.Parse((string)mapNode["id"]);
									}
									if (mapNode.Contains("wall"))
									{
										ballMapKey.wall = (string)mapNode["wall"];
									}
									if (mapNode.Contains("mapbg"))
									{
										ballMapKey.mapbg = (string)mapNode["mapbg"];
									}
									if (!this.CheckMapKey(ballMapKey.id))
									{
										// The key is added before its battles are parsed. An
										// exception partway through leaves this id in m_MapData
										// with only the battles read so far, and later GetMap
										// calls will find that entry.
										this.m_MapData.Add(ballMapKey, new ArrayList());
										// Each Map node must have child nodes. Without them
										// battleNodes is null and the load fails inside the try.
										ArrayList battleNodes = mapNode[XMLHandler.NODES] as ArrayList;
										for (int i = 0; i < battleNodes.Count; i++)
										{
											Hashtable battleNode = battleNodes[i] as Hashtable;
											// Children not named battle are ignored.
											if (!(battleNode[XMLHandler.NODE_NAME] as string != "battle"))
											{
												ArrayList battle = new ArrayList();
												// Every battle node needs child nodes as well, or
												// this loop over a null list throws.
												foreach (Hashtable ballNode in battleNode[XMLHandler.NODES] as ArrayList)
												{
													BallMapData ballMapData = new BallMapData();
													if (ballNode.Contains("serverid"))
													{
														ballMapData.serverid = int.Parse((string)ballNode["serverid"]);
													}
													if (ballNode.Contains("id"))
													{
														ballMapData.id = int.Parse((string)ballNode["id"]);
													}
													if (ballNode.Contains("type"))
													{
														ballMapData.type = int.Parse((string)ballNode["type"]);
													}
													if (ballNode.Contains("life"))
													{
														ballMapData.life = int.Parse((string)ballNode["life"]);
													}
													if (ballNode.Contains("revive"))
													{
														// Any nonzero value enables revive, so both 1 and 2
														// give true.
														ballMapData.bRevive = (int.Parse((string)ballNode["revive"]) != 0);
													}
													if (ballNode.Contains("lifefactor"))
													{
														ballMapData.lifeFactor = float.Parse((string)ballNode["lifefactor"]);
													}
													if (ballNode.Contains("pos"))
													{
														ballMapData.pos = NGuiPlusImport.GetVec2((string)ballNode["pos"]);
													}
													if (ballNode.Contains("landminepos"))
													{
														// A semicolon-separated list of points. Each part is
														// parsed by NGuiPlusImport.GetVec2 and kept in file
														// order.
														string text = (string)ballNode["landminepos"];
														text.Trim();
														string[] array = text.Split(new char[]
														{
															';'
														});
														ArrayList landmines = new ArrayList();
														for (int j = 0; j < array.Length; j++)
														{
															landmines.Add(NGuiPlusImport.GetVec2(array[j]));
														}
														ballMapData.landminepos = landmines;
													}
													// Weapons come from the ball table row id / 1000;
													// for example, id 12034 reads row 12. The lookup
													// runs even when the node has no id attribute, using
													// the field's default.
													ballMapData.weapons = this.LoadMapBallWeapon(ballMapData.id / 1000);
													// Guards come from this ball node's own children.
													// The result is null when the node has none.
													ballMapData.guards = this.LoadMapBallGuards(ballNode[XMLHandler.NODES] as ArrayList);
													if (ballNode.Contains("shield"))
													{
														// A shield is created only when the attribute
														// exists, and otherwise the field stays unset.
														ballMapData.shield = new EmitParam();
														ballMapData.shield.radius = float.Parse((string)ballNode["shield"]);
													}
													battle.Add(ballMapData);
												}
												this.m_MapData[ballMapKey].Add(battle);
											}
										}
									}
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("Error: [" + filePath + "]XML load faild!! Msg:" + ex.Message);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns an EmitParam for the first child named shield, with radius when present. Later
		/// shield children are ignored. It returns null for a null list or when no child is a
		/// shield.
		/// </summary>
		private EmitParam LoadMapBallShield(ArrayList array)
		{
			if (array == null)
			{
				return null;
			}
			foreach (Hashtable hashtable in array)
			{
				if (!(hashtable[XMLHandler.NODE_NAME] as string != "shield"))
				{
					EmitParam emitParam = new EmitParam();
					if (hashtable.Contains("radius"))
					{
						emitParam.radius = float.Parse((string)hashtable["radius"]);
					}
					return emitParam;
				}
			}
			return null;
		}

		/// <summary>
		/// Reads columns weapon1 to weapon9 of ball row idBall and stops at the first empty one.
		/// That caps the count at nine and allows no gaps: if weapon3 is empty, weapon4 onward are
		/// not read. For each weapon id it takes idskill, beginCD and nCD from the weapon table and
		/// emitposN from the ball row. An empty value leaves its field at the default.
		/// </summary>
		private List<EmitParam> LoadMapBallWeapon(int idBall)
		{
			List<EmitParam> list = new List<EmitParam>();
			for (int i = 1; i < 10; i++)
			{
				string column = "weapon" + i.ToString();
				string data = GameProcedure.GetData("ball", idBall, column);
				if (string.IsNullOrEmpty(data))
				{
					break;
				}
				EmitParam emitParam = new EmitParam();
				// A weapon id that does not parse throws out to the try in LoadMap, which ends the
				// whole file.
				emitParam.id = int.Parse(data);
				string value = GameProcedure.GetData("weapon", emitParam.id, "idskill");
				if (!string.IsNullOrEmpty(value))
				{
					emitParam.idSkill = int.Parse(value);
				}
				value = GameProcedure.GetData("ball", idBall, "emitpos" + i.ToString());
				if (!string.IsNullOrEmpty(value))
				{
					emitParam.emitInner = NGuiPlusImport.GetVec2(value);
				}
				value = GameProcedure.GetData("weapon", emitParam.id, "beginCD");
				if (!string.IsNullOrEmpty(value))
				{
					emitParam.beginCD = int.Parse(value);
				}
				value = GameProcedure.GetData("weapon", emitParam.id, "nCD");
				if (!string.IsNullOrEmpty(value))
				{
					emitParam.nCD = int.Parse(value);
				}
				list.Add(emitParam);
			}
			return list;
		}

		/// <summary>
		/// Turns children named guard into BallMapData carrying only serverid, id, type, life and
		/// pos; other children are skipped. It returns null for a null list but an empty list when
		/// children exist and none is a guard.
		/// </summary>
		private List<BallMapData> LoadMapBallGuards(ArrayList array)
		{
			if (array == null)
			{
				return null;
			}
			List<BallMapData> list = new List<BallMapData>();
			foreach (Hashtable hashtable in array)
			{
				if (!(hashtable[XMLHandler.NODE_NAME] as string != "guard"))
				{
					BallMapData ballMapData = new BallMapData();
					if (hashtable.Contains("serverid"))
					{
						ballMapData.serverid = int.Parse((string)hashtable["serverid"]);
					}
					if (hashtable.Contains("id"))
					{
						ballMapData.id = int.Parse((string)hashtable["id"]);
					}
					if (hashtable.Contains("type"))
					{
						ballMapData.type = int.Parse((string)hashtable["type"]);
					}
					if (hashtable.Contains("life"))
					{
						ballMapData.life = int.Parse((string)hashtable["life"]);
					}
					if (hashtable.Contains("pos"))
					{
						ballMapData.pos = NGuiPlusImport.GetVec2((string)hashtable["pos"]);
					}
					list.Add(ballMapData);
				}
			}
			return list;
		}

		/// <summary>
		/// Collects children named drop with their money and item counts. Like the guard reader, it
		/// returns null for a null list and an empty list when there are no drop children.
		/// </summary>
		private List<DropParam> LoadMapBallDrop(ArrayList array)
		{
			if (array == null)
			{
				return null;
			}
			List<DropParam> list = new List<DropParam>();
			foreach (Hashtable hashtable in array)
			{
				if (!(hashtable[XMLHandler.NODE_NAME] as string != "drop"))
				{
					DropParam dropParam = new DropParam();
					if (hashtable.Contains("money"))
					{
						dropParam.nMoney = int.Parse((string)hashtable["money"]);
					}
					if (hashtable.Contains("item"))
					{
						dropParam.nItem = int.Parse((string)hashtable["item"]);
					}
					list.Add(dropParam);
				}
			}
			return list;
		}

		/// <summary>
		/// Returns the battle list for a map, loading a file on first use. The id is formatted to
		/// at least four digits, so 7 gives map0007 and 12345 gives map12345. The search runs again
		/// after loading because a file may define other ids, or not the one requested. The
		/// returned list is the cached object itself.
		/// </summary>
		public ArrayList GetMap(int idMap)
		{
			foreach (KeyValuePair<BallMapKey, ArrayList> current in this.m_MapData)
			{
				if (current.Key.id == idMap)
				{
					return current.Value;
				}
			}
			string fileName = string.Format("map{0:0000}", idMap);
			if (this.LoadMap(fileName))
			{
				foreach (KeyValuePair<BallMapKey, ArrayList> current in this.m_MapData)
				{
					if (current.Key.id == idMap)
					{
						return current.Value;
					}
				}
			}
			// Reached both when the file fails to load and when it loads but lacks idMap.
			Debug.LogError("LoadMapFile:" + fileName + "failed");
			return null;
		}

		/// <summary>
		/// Looks only at maps already loaded and never triggers a load. Call GetMap first to get
		/// the wall and background of a map not yet read.
		/// </summary>
		public BallMapKey GetMapKey(int idMap)
		{
			foreach (KeyValuePair<BallMapKey, ArrayList> current in this.m_MapData)
			{
				if (current.Key.id == idMap)
				{
					return current.Key;
				}
			}
			return null;
		}

		/// <summary>
		/// This and the static values below are set only by LoadGame. Until the game file has been
		/// read they hold their defaults: 0, or null for cellPixel.
		/// </summary>
		public static float StopSpeed
		{
			get;
			private set;
		}

		/// <summary>
		/// LoadGame keeps this below 1: a value of 1 or more is logged and replaced with 0, while
		/// negative values pass unchanged.
		/// </summary>
		public static float ThroughMinus
		{
			get;
			private set;
		}

		public static float maxTranslationSpeed
		{
			get;
			private set;
		}

		public static float refMinus
		{
			get;
			private set;
		}

		public static float blackHoleMinus
		{
			get;
			private set;
		}

		public static float gravityMinus
		{
			get;
			private set;
		}

		public static float wallDamage
		{
			get;
			private set;
		}

		public static float wallDamageStep
		{
			get;
			private set;
		}

		/// <summary>
		/// Floats parsed from the comma-separated value of the cellpixel node. It is null if that
		/// node lacks a value attribute.
		/// </summary>
		public static ArrayList cellPixel
		{
			get;
			private set;
		}

		public static float playerCellPixel
		{
			get;
			private set;
		}

		public static float eliteHpFactor
		{
			get;
			private set;
		}

		public static float speedFactor
		{
			get;
			private set;
		}

		public static int refMoveStop
		{
			get;
			private set;
		}

		public static int throughMoveStop
		{
			get;
			private set;
		}

		/// <summary>
		/// Reads the game root's children by node name, each setting one static value, mostly from
		/// its value attribute. Names that match nothing are ignored, and a repeated name
		/// overwrites the earlier value. A failing node stops the loop: values set before it remain
		/// and nodes after it are skipped.
		/// </summary>
		private bool LoadGame(string filePath)
		{
			try
			{
				ArrayList arrayList = XMLHandler.LoadPersistentXmL(filePath);
				if (arrayList.Count <= 0)
				{
					return false;
				}
				foreach (Hashtable hashtable in arrayList)
				{
					if (!(hashtable[XMLHandler.NODE_NAME] as string != "game"))
					{
						if (hashtable.ContainsKey(XMLHandler.NODES))
						{
							ArrayList nodes = hashtable[XMLHandler.NODES] as ArrayList;
							foreach (Hashtable node in nodes)
							{
								if (node[XMLHandler.NODE_NAME] as string == "stopspeed")
								{
									MBCfg.StopSpeed = float.Parse((string)node["value"]);
								}
								if (node[XMLHandler.NODE_NAME] as string == "maxTranslationSpeed")
								{
									MBCfg.maxTranslationSpeed = float.Parse((string)node["value"]);
								}
								if (node[XMLHandler.NODE_NAME] as string == "refMinus")
								{
									MBCfg.refMinus = float.Parse((string)node["value"]);
								}
								if (node[XMLHandler.NODE_NAME] as string == "blackhole")
								{
									MBCfg.blackHoleMinus = float.Parse((string)node["value"]);
								}
								if (node[XMLHandler.NODE_NAME] as string == "gravityminus")
								{
									MBCfg.gravityMinus = float.Parse((string)node["value"]);
								}
								if (node[XMLHandler.NODE_NAME] as string == "cellpixel")
								{
									MBCfg.cellPixel = this.GetArray(node);
								}
								if (node[XMLHandler.NODE_NAME] as string == "playercellpixel")
								{
									MBCfg.playerCellPixel = float.Parse((string)node["value"]);
								}
								if (node[XMLHandler.NODE_NAME] as string == "elitehpfactor")
								{
									MBCfg.eliteHpFactor = float.Parse((string)node["value"]);
								}
								if (node[XMLHandler.NODE_NAME] as string == "speedfactor")
								{
									MBCfg.speedFactor = float.Parse((string)node["value"]);
								}
								if (node[XMLHandler.NODE_NAME] as string == "refMoveStop")
								{
									MBCfg.refMoveStop = int.Parse((string)node["value"]);
								}
								if (node[XMLHandler.NODE_NAME] as string == "throughMoveStop")
								{
									MBCfg.throughMoveStop = int.Parse((string)node["value"]);
								}
								// This node uses two named attributes instead of value, and both
								// must be present.
								if (node[XMLHandler.NODE_NAME] as string == "damagewall")
								{
									MBCfg.wallDamage = float.Parse((string)node["wallDamage"]);
									MBCfg.wallDamageStep = float.Parse((string)node["wallDamageStep"]);
								}
								if (node[XMLHandler.NODE_NAME] as string == "throughMinus")
								{
									MBCfg.ThroughMinus = float.Parse((string)node["value"]);
									if (MBCfg.ThroughMinus >= 1f)
									{
										Debug.LogError("throughMinus (value > 1) error : " + MBCfg.ThroughMinus);
										MBCfg.ThroughMinus = 0f;
									}
								}
								// droprate and all nine rate attributes must be present. A missing
								// one makes int.Parse throw after the earlier SetBuffRate calls in
								// this node have already run on MBBuffMgr.
								if (node[XMLHandler.NODE_NAME] as string == "buff")
								{
									Singleton<MBBuffMgr>.Instance.mDropRate = int.Parse((string)node["droprate"]);
									Singleton<MBBuffMgr>.Instance.SetBuffRate(BUFF_TYPE.HP_SMALL, int.Parse((string)node["HP_SMALL"]));
									Singleton<MBBuffMgr>.Instance.SetBuffRate(BUFF_TYPE.ATTACK_NORMAL, int.Parse((string)node["ATTACK_NL"]));
									Singleton<MBBuffMgr>.Instance.SetBuffRate(BUFF_TYPE.ATTACK_BIG, int.Parse((string)node["ATTACK_BIG"]));
									Singleton<MBBuffMgr>.Instance.SetBuffRate(BUFF_TYPE.SPEED_NORMAL, int.Parse((string)node["SPEED_NL"]));
									Singleton<MBBuffMgr>.Instance.SetBuffRate(BUFF_TYPE.SPEED_BIG, int.Parse((string)node["SPEED_BIG"]));
									Singleton<MBBuffMgr>.Instance.SetBuffRate(BUFF_TYPE.TIME_NORMAL, int.Parse((string)node["TIME_NL"]));
									Singleton<MBBuffMgr>.Instance.SetBuffRate(BUFF_TYPE.TIME_BIG, int.Parse((string)node["TIME_BIG"]));
									Singleton<MBBuffMgr>.Instance.SetBuffRate(BUFF_TYPE.GUILD_NORMAL, int.Parse((string)node["GUILD_NL"]));
									Singleton<MBBuffMgr>.Instance.SetBuffRate(BUFF_TYPE.GUILD_BIG, int.Parse((string)node["GUILD_BIG"]));
								}
								// Same attributes as buff, fed into the second rate set through
								// mDropRate1 and SetBuffRate1.
								if (node[XMLHandler.NODE_NAME] as string == "buff1")
								{
									Singleton<MBBuffMgr>.Instance.mDropRate1 = int.Parse((string)node["droprate"]);
									Singleton<MBBuffMgr>.Instance.SetBuffRate1(BUFF_TYPE.HP_SMALL, int.Parse((string)node["HP_SMALL"]));
									Singleton<MBBuffMgr>.Instance.SetBuffRate1(BUFF_TYPE.ATTACK_NORMAL, int.Parse((string)node["ATTACK_NL"]));
									Singleton<MBBuffMgr>.Instance.SetBuffRate1(BUFF_TYPE.ATTACK_BIG, int.Parse((string)node["ATTACK_BIG"]));
									Singleton<MBBuffMgr>.Instance.SetBuffRate1(BUFF_TYPE.SPEED_NORMAL, int.Parse((string)node["SPEED_NL"]));
									Singleton<MBBuffMgr>.Instance.SetBuffRate1(BUFF_TYPE.SPEED_BIG, int.Parse((string)node["SPEED_BIG"]));
									Singleton<MBBuffMgr>.Instance.SetBuffRate1(BUFF_TYPE.TIME_NORMAL, int.Parse((string)node["TIME_NL"]));
									Singleton<MBBuffMgr>.Instance.SetBuffRate1(BUFF_TYPE.TIME_BIG, int.Parse((string)node["TIME_BIG"]));
									Singleton<MBBuffMgr>.Instance.SetBuffRate1(BUFF_TYPE.GUILD_NORMAL, int.Parse((string)node["GUILD_NL"]));
									Singleton<MBBuffMgr>.Instance.SetBuffRate1(BUFF_TYPE.GUILD_BIG, int.Parse((string)node["GUILD_BIG"]));
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("Error: [" + filePath + "]XML load faild!! Msg:" + ex.Message);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Maps one skill node's attributes onto a new SkillParam, and every attribute is optional.
		/// The flags read differently: randomRotate, rotateAim and withdir are true only for
		/// exactly 1, while nextlocktarget is true for any nonzero. A value of 2 therefore sets
		/// only nextLockTarget. type and offensive are cast to their enums without a range check.
		/// </summary>
		private SkillParam GetSkillFromData(Hashtable val)
		{
			SkillParam skillParam = new SkillParam();
			if (val.Contains("id"))
			{
				skillParam.idSkill = int.Parse((string)val["id"]);
			}
			if (val.Contains("name"))
			{
				skillParam.name = (string)val["name"];
			}
			if (val.Contains("type"))
			{
				skillParam.eType = (SkillType)int.Parse((string)val["type"]);
			}
			if (val.Contains("offensive"))
			{
				skillParam.eOffType = (OffExecuteType)int.Parse((string)val["offensive"]);
			}
			if (val.Contains("nCD"))
			{
				skillParam.nCD = int.Parse((string)val["nCD"]);
			}
			if (val.Contains("damage"))
			{
				skillParam.damage = float.Parse((string)val["damage"]);
			}
			if (val.Contains("damageStep"))
			{
				skillParam.damageStep = float.Parse((string)val["damageStep"]);
			}
			if (val.Contains("value"))
			{
				skillParam.value = float.Parse((string)val["value"]);
			}
			if (val.Contains("nTimes"))
			{
				skillParam.nTimes = int.Parse((string)val["nTimes"]);
			}
			if (val.Contains("fInterval"))
			{
				skillParam.fInterval = float.Parse((string)val["fInterval"]);
			}
			if (val.Contains("prefab"))
			{
				skillParam.prefab = (string)val["prefab"];
			}
			if (val.Contains("prefabtitle"))
			{
				skillParam.prefabtitle = (string)val["prefabtitle"];
			}
			if (val.Contains("fRotate"))
			{
				skillParam.fRotate = float.Parse((string)val["fRotate"]);
			}
			if (val.Contains("nEmitNum"))
			{
				skillParam.nEmitNum = int.Parse((string)val["nEmitNum"]);
			}
			if (val.Contains("fLinearSpeed"))
			{
				skillParam.fLinearSpeed = float.Parse((string)val["fLinearSpeed"]);
			}
			if (val.Contains("angularVelocity"))
			{
				skillParam.angularVelocity = float.Parse((string)val["angularVelocity"]);
			}
			if (val.Contains("fFireTime"))
			{
				skillParam.fFireTime = float.Parse((string)val["fFireTime"]);
			}
			if (val.Contains("fRotateInterval"))
			{
				skillParam.fRotateInterval = float.Parse((string)val["fRotateInterval"]);
			}
			if (val.Contains("randomRotate"))
			{
				skillParam.randomRotate = (int.Parse((string)val["randomRotate"]) == 1);
			}
			if (val.Contains("rotateAim"))
			{
				skillParam.rotateAim = (int.Parse((string)val["rotateAim"]) == 1);
			}
			// A comma-separated list of ints, so "0,2" becomes [0, 2]. Any non-integer item
			// throws.
			if (val.Contains("reviveIndex"))
			{
				string text = (string)val["reviveIndex"];
				text.Trim();
				string[] array = text.Split(new char[]
				{
					','
				});
				if (array.Length > 0)
				{
					ArrayList arrayList = new ArrayList();
					for (int i = 0; i < array.Length; i++)
					{
						arrayList.Add(int.Parse(array[i]));
					}
					skillParam.reviveIndex = arrayList;
				}
			}
			if (val.Contains("hitNum"))
			{
				skillParam.hitNum = int.Parse((string)val["hitNum"]);
			}
			if (val.Contains("icon"))
			{
				skillParam.icon = (string)val["icon"];
			}
			if (val.Contains("atlas"))
			{
				skillParam.atlas = (string)val["atlas"];
			}
			if (val.Contains("prefix"))
			{
				skillParam.prefix = (string)val["prefix"];
			}
			if (val.Contains("turn"))
			{
				skillParam.turn = int.Parse((string)val["turn"]);
			}
			if (val.Contains("wallbegin"))
			{
				skillParam.fWallBegin = float.Parse((string)val["wallbegin"]);
			}
			if (val.Contains("walllen"))
			{
				skillParam.fWallLen = float.Parse((string)val["walllen"]);
			}
			if (val.Contains("sound"))
			{
				skillParam.strSound = (string)val["sound"];
			}
			if (val.Contains("size"))
			{
				skillParam.size = NGuiPlusImport.GetVec2((string)val["size"]);
			}
			// Semicolon-separated points, parsed the same way as a map ball's landminepos.
			if (val.Contains("pos"))
			{
				string text = (string)val["pos"];
				text.Trim();
				string[] array = text.Split(new char[]
				{
					';'
				});
				ArrayList arrayList = new ArrayList();
				for (int j = 0; j < array.Length; j++)
				{
					arrayList.Add(NGuiPlusImport.GetVec2(array[j]));
				}
				skillParam.pos = arrayList;
			}
			if (val.Contains("attrtype"))
			{
				skillParam.attrType = int.Parse((string)val["attrtype"]);
			}
			if (val.Contains("fRadius"))
			{
				skillParam.fRadius = float.Parse((string)val["fRadius"]);
			}
			if (val.Contains("desc"))
			{
				skillParam.desc = (string)val["desc"];
			}
			if (val.Contains("withdir"))
			{
				skillParam.withdir = (int.Parse((string)val["withdir"]) == 1);
			}
			if (val.Contains("idnext"))
			{
				skillParam.idNext = int.Parse((string)val["idnext"]);
			}
			if (val.Contains("nextlocktarget"))
			{
				skillParam.nextLockTarget = (int.Parse((string)val["nextlocktarget"]) != 0);
			}
			if (val.Contains("idstatus"))
			{
				skillParam.idstatus = int.Parse((string)val["idstatus"]);
			}
			return skillParam;
		}

		/// <summary>
		/// Converts each child of skill roots through GetSkillFromData. A repeated id is logged and
		/// the first skill is kept. A parse error stops the rest of the file but keeps the skills
		/// already stored.
		/// </summary>
		private bool LoadSkill(string filePath)
		{
			try
			{
				ArrayList arrayList = XMLHandler.LoadPersistentXmL(filePath);
				if (arrayList.Count <= 0)
				{
					return false;
				}
				foreach (Hashtable hashtable in arrayList)
				{
					if (!(hashtable[XMLHandler.NODE_NAME] as string != "skill"))
					{
						if (hashtable.ContainsKey(XMLHandler.NODES))
						{
							ArrayList nodes = hashtable[XMLHandler.NODES] as ArrayList;
							foreach (Hashtable val in nodes)
							{
								SkillParam skillParam = this.GetSkillFromData(val);
								if (this.m_MapSkill.ContainsKey(skillParam.idSkill))
								{
									Debug.LogError("LoadSkill skill id[" + skillParam.idSkill + "] 重复!");
								}
								else
								{
									this.m_MapSkill[skillParam.idSkill] = skillParam;
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("Error: [" + filePath + "]XML load faild!! Msg:" + ex.Message);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Logs and returns null for an unknown id. GetSkillPower and the name, description, atlas,
		/// icon and CD getters below use the result directly, so they expect an id present in the
		/// skill file.
		/// </summary>
		public SkillParam GetSkillData(int idSkill)
		{
			if (this.m_MapSkill.ContainsKey(idSkill))
			{
				return this.m_MapSkill[idSkill];
			}
			Debug.LogError("GetSkillData Error idSkill[" + idSkill + "]");
			return null;
		}

		/// <summary>
		/// The root node name is not checked here. Any root with children is scanned for turncolor
		/// and lifecolor nodes, and other names are skipped.
		/// </summary>
		private bool LoadColor(string filePath)
		{
			ArrayList arrayList = XMLHandler.LoadPersistentXmL(filePath);
			if (arrayList.Count <= 0)
			{
				return false;
			}
			try
			{
				foreach (Hashtable hashtable in arrayList)
				{
					if (hashtable.ContainsKey(XMLHandler.NODES))
					{
						ArrayList nodes = hashtable[XMLHandler.NODES] as ArrayList;
						foreach (Hashtable node in nodes)
						{
							if (node[XMLHandler.NODE_NAME] as string == "turncolor")
							{
								this.LoadTurnColor(node);
							}
							if (node[XMLHandler.NODE_NAME] as string == "lifecolor")
							{
								this.LoadLifeColor(node);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("Error: [" + filePath + "]XML load faild!! Msg:" + ex.Message);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Each comma-separated item is parsed from offset 0 by NGUIText.ParseColor, and its
		/// position is the life value it serves: the third item is the color for nLife 2. The new
		/// list replaces the old one.
		/// </summary>
		private void LoadLifeColor(Hashtable entry)
		{
			if (entry.Contains("value"))
			{
				string text = (string)entry["value"];
				text.Trim();
				string[] array = text.Split(new char[]
				{
					','
				});
				if (array.Length <= 0)
				{
					return;
				}
				ArrayList arrayList = new ArrayList();
				for (int i = 0; i < array.Length; i++)
				{
					arrayList.Add(NGUIText.ParseColor(array[i], 0));
				}
				this.m_lifecolorArr = arrayList;
			}
		}

		/// <summary>
		/// Each child adds a threshold and its color to m_turncolorArr. A child without num keeps
		/// the default threshold, and one without value keeps the default color.
		/// </summary>
		private void LoadTurnColor(Hashtable entry)
		{
			if (entry[XMLHandler.NODE_NAME] as string != "turncolor")
			{
				return;
			}
			if (!entry.ContainsKey(XMLHandler.NODES))
			{
				return;
			}
			ArrayList arrayList = entry[XMLHandler.NODES] as ArrayList;
			foreach (Hashtable node in arrayList)
			{
				TurnColorData turnColorData = new TurnColorData();
				if (node.Contains("value"))
				{
					turnColorData.color = NGUIText.ParseColor((string)node["value"], 0);
				}
				if (node.Contains("num"))
				{
					turnColorData.nTurn = int.Parse((string)node["num"]);
				}
				this.m_turncolorArr.Add(turnColorData);
			}
		}

		/// <summary>
		/// Returns the color of the first entry whose threshold is at least nTurn, so thresholds
		/// have to be listed in ascending order. With thresholds 3, 6 and 10, nTurn 5 gives the
		/// second color, 10 gives the third, and 12 falls past all of them and gets the last. With
		/// no entries it returns white.
		/// </summary>
		public Color GetTurnColor(int nTurn)
		{
			if (this.m_turncolorArr.Count <= 0)
			{
				return Color.white;
			}
			for (int i = 0; i < this.m_turncolorArr.Count; i++)
			{
				TurnColorData turnColorData = this.m_turncolorArr[i] as TurnColorData;
				if (nTurn <= turnColorData.nTurn)
				{
					return turnColorData.color;
				}
			}
			return (this.m_turncolorArr[this.m_turncolorArr.Count - 1] as TurnColorData).color;
		}

		/// <summary>
		/// Any index outside the list, negatives included, gives white.
		/// </summary>
		public Color GetLifeColor(int nLife)
		{
			if (nLife < 0 || nLife >= this.m_lifecolorArr.Count)
			{
				return Color.white;
			}
			return (Color)this.m_lifecolorArr[nLife];
		}

		/// <summary>
		/// Reads the relation root. A killer child sets the killer factors, attr children feed
		/// LoadAttrFactorMap, and skill children carry the star factor nodes. The attr and skill
		/// nodes need children, or the loop inside their loader throws and ends this file.
		/// </summary>
		private bool LoadRelation(string filePath)
		{
			ArrayList arrayList = XMLHandler.LoadPersistentXmL(filePath);
			if (arrayList.Count <= 0)
			{
				return false;
			}
			try
			{
				foreach (Hashtable hashtable in arrayList)
				{
					if (!(hashtable[XMLHandler.NODE_NAME] as string != "relation"))
					{
						if (hashtable.ContainsKey(XMLHandler.NODES))
						{
							ArrayList nodes = hashtable[XMLHandler.NODES] as ArrayList;
							foreach (Hashtable node in nodes)
							{
								if (node[XMLHandler.NODE_NAME] as string == "killer")
								{
									this.m_KillerFactor = this.GetArray(node);
								}
								if (node[XMLHandler.NODE_NAME] as string == "attr")
								{
									this.LoadAttrFactorMap(node[XMLHandler.NODES] as ArrayList);
								}
								if (node[XMLHandler.NODE_NAME] as string == "skill")
								{
									this.LoadSkillFactorMap(node[XMLHandler.NODES] as ArrayList);
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("Error: [" + filePath + "]XML load faild!! [" + filePath + "]Msg:" + ex.Message);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Sets m_KillerFactor from a node's comma-separated value, the same list LoadRelation
		/// builds with GetArray. A node without value leaves the previous list in place.
		/// </summary>
		private void LoadKillerFactor(Hashtable val)
		{
			if (!val.Contains("value"))
			{
				return;
			}
			string text = (string)val["value"];
			text.Trim();
			string[] array = text.Split(new char[]
			{
				','
			});
			if (array.Length <= 0)
			{
				return;
			}
			ArrayList arrayList = new ArrayList();
			for (int i = 0; i < array.Length; i++)
			{
				arrayList.Add(float.Parse(array[i]));
			}
			this.m_KillerFactor = this.GetArray(val);
		}

		/// <summary>
		/// The tens part of idKiller must equal race, and the ones digit picks the factor. For
		/// idKiller 32, race 3 returns entry 2, while race 4 returns 1. A missing list or an index
		/// past its end also returns 1.
		/// </summary>
		public float GetKillerFactor(int idKiller, int race)
		{
			if (this.m_KillerFactor == null || idKiller / 10 != race)
			{
				return 1f;
			}
			int nIndex = idKiller % 10;
			if (nIndex >= this.m_KillerFactor.Count)
			{
				return 1f;
			}
			return (float)this.m_KillerFactor[nIndex];
		}

		/// <summary>
		/// Each child with a type attribute stores its value list under that type. A child without
		/// value stores null, which GetAttrFactor reads as 1. A repeated type is logged and the
		/// first is kept.
		/// </summary>
		private void LoadAttrFactorMap(ArrayList data)
		{
			foreach (Hashtable hashtable in data)
			{
				if (hashtable.Contains("type"))
				{
					int nType = int.Parse((string)hashtable["type"]);
					if (this.m_MapAttrFactor.ContainsKey(nType))
					{
						Debug.LogError("LoadRaceFactorMap type[" + nType + "] 重复!");
					}
					else
					{
						this.m_MapAttrFactor[nType] = this.GetArray(hashtable);
					}
				}
			}
		}

		/// <summary>
		/// For type 1 with the list [1, 1.5, 0.5], otherType 2 returns 0.5. An unknown type or an
		/// otherType at or past the list length returns 1.
		/// </summary>
		public float GetAttrFactor(int type, int otherType)
		{
			if (!this.m_MapAttrFactor.ContainsKey(type))
			{
				return 1f;
			}
			ArrayList arrayList = this.m_MapAttrFactor[type];
			if (arrayList == null || otherType >= arrayList.Count)
			{
				return 1f;
			}
			return (float)arrayList[otherType];
		}

		/// <summary>
		/// star and starstep nodes each replace their list, so when one appears twice the last one
		/// wins.
		/// </summary>
		private void LoadSkillFactorMap(ArrayList data)
		{
			foreach (Hashtable hashtable in data)
			{
				if (hashtable[XMLHandler.NODE_NAME] as string == "star")
				{
					this.m_StarFactor = this.GetArray(hashtable);
				}
				if (hashtable[XMLHandler.NODE_NAME] as string == "starstep")
				{
					this.m_StarStepFactor = this.GetArray(hashtable);
				}
			}
		}

		/// <summary>
		/// nStar is used directly as the index. With [1, 1.2, 1.5], nStar 1 gives 1.2 and nStar 3
		/// gives 1.
		/// </summary>
		public float GetStarFactor(int nStar)
		{
			if (this.m_StarFactor == null)
			{
				return 1f;
			}
			if (nStar >= this.m_StarFactor.Count)
			{
				return 1f;
			}
			return (float)this.m_StarFactor[nStar];
		}

		/// <summary>
		/// Same rules as GetStarFactor, over the per-level step list.
		/// </summary>
		public float GetStarStepFactor(int nStar)
		{
			if (this.m_StarStepFactor == null)
			{
				return 1f;
			}
			if (nStar >= this.m_StarStepFactor.Count)
			{
				return 1f;
			}
			return (float)this.m_StarStepFactor[nStar];
		}

		/// <summary>
		/// Reads the rookie root: battle children feed LoadBattleRookieMap and logic children feed
		/// LoadLogicRookieMap, and other names are ignored.
		/// </summary>
		private bool LoadRookie(string filePath)
		{
			ArrayList arrayList = XMLHandler.LoadPersistentXmL(filePath);
			if (arrayList.Count <= 0)
			{
				return false;
			}
			try
			{
				foreach (Hashtable hashtable in arrayList)
				{
					if (!(hashtable[XMLHandler.NODE_NAME] as string != "rookie"))
					{
						if (hashtable.ContainsKey(XMLHandler.NODES))
						{
							ArrayList nodes = hashtable[XMLHandler.NODES] as ArrayList;
							foreach (Hashtable node in nodes)
							{
								if (node[XMLHandler.NODE_NAME] as string == "battle")
								{
									this.LoadBattleRookieMap(node[XMLHandler.NODES] as ArrayList);
								}
								if (node[XMLHandler.NODE_NAME] as string == "logic")
								{
									this.LoadLogicRookieMap(node[XMLHandler.NODES] as ArrayList);
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("Error: [" + filePath + "]XML load faild!! [" + filePath + "]Msg:" + ex.Message);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Only children with type are read. pic, desc and title are read without checks, and desc
		/// passes through Regex.Unescape, so escape sequences written in the file become real
		/// characters. Regex.Unescape rejects null, so a missing desc throws and ends the file. A
		/// repeated type is logged and the first is kept.
		/// </summary>
		private void LoadBattleRookieMap(ArrayList data)
		{
			if (data == null)
			{
				return;
			}
			foreach (Hashtable hashtable in data)
			{
				if (hashtable.Contains("type"))
				{
					BattleRookieAttr battleRookieAttr = new BattleRookieAttr();
					battleRookieAttr.type = int.Parse((string)hashtable["type"]);
					battleRookieAttr.pic = (string)hashtable["pic"];
					battleRookieAttr.desc = Regex.Unescape((string)hashtable["desc"]);
					battleRookieAttr.title = (string)hashtable["title"];
					if (this.m_MapBattleRookie.ContainsKey(battleRookieAttr.type))
					{
						Debug.LogError("LoadBattleRookieMap type[" + battleRookieAttr.type + "] 重复!");
					}
					else
					{
						this.m_MapBattleRookie[battleRookieAttr.type] = battleRookieAttr;
					}
				}
			}
		}

		public BattleRookieAttr GetBattleRookie(int type)
		{
			if (!this.m_MapBattleRookie.ContainsKey(type))
			{
				return null;
			}
			return this.m_MapBattleRookie[type];
		}

		/// <summary>
		/// Each child with an id holds its step nodes, stored in file order as LogicRookieNode
		/// objects. Every step attribute is optional, but the id node must have children, or the
		/// loop over a null list throws.
		/// </summary>
		private void LoadLogicRookieMap(ArrayList data)
		{
			if (data == null)
			{
				return;
			}
			foreach (Hashtable hashtable in data)
			{
				if (hashtable.Contains("id"))
				{
					int id = int.Parse((string)hashtable["id"]);
					if (this.m_MapLogicRookie.ContainsKey(id))
					{
						Debug.LogError("LoadLogicRookieMap id[" + id + "] 重复!");
					}
					else
					{
						this.m_MapLogicRookie[id] = new ArrayList();
						ArrayList steps = this.m_MapLogicRookie[id];
						ArrayList nodes = hashtable[XMLHandler.NODES] as ArrayList;
						foreach (Hashtable node in nodes)
						{
							LogicRookieNode logicRookieNode = new LogicRookieNode();
							if (node.ContainsKey("lua"))
							{
								logicRookieNode.lua = (string)node["lua"];
							}
							if (node.ContainsKey("appendlua"))
							{
								logicRookieNode.nextlua = (string)node["appendlua"];
							}
							if (node.ContainsKey("ctrl"))
							{
								logicRookieNode.ctrl = (string)node["ctrl"];
							}
							if (node.ContainsKey("parent"))
							{
								logicRookieNode.parent = (string)node["parent"];
							}
							if (node.ContainsKey("ctrlhelper"))
							{
								logicRookieNode.ctrlhelp = (string)node["ctrlhelper"];
							}
							if (node.ContainsKey("size"))
							{
								logicRookieNode.size = NGuiPlusImport.GetVec2((string)node["size"]);
							}
							if (node.ContainsKey("info"))
							{
								// Unescaped like the battle text, so escape sequences written in
								// the file become real characters.
								logicRookieNode.info = Regex.Unescape((string)node["info"]);
							}
							if (node.ContainsKey("dir"))
							{
								logicRookieNode.dir = int.Parse((string)node["dir"]);
							}
							if (node.ContainsKey("fullui"))
							{
								// Only the value 1 marks a full-screen UI step.
								logicRookieNode.isFullUI = (int.Parse((string)node["fullui"]) == 1);
							}
							if (node.ContainsKey("posctrl"))
							{
								logicRookieNode.posctrl = (string)node["posctrl"];
							}
							if (node.ContainsKey("Trigger"))
							{
								logicRookieNode.trigger = int.Parse((string)node["Trigger"]);
							}
							steps.Add(logicRookieNode);
						}
						this.m_MapLogicRookie[id] = steps;
					}
				}
			}
		}

		/// <summary>
		/// Returns the stored list itself, or null for an unknown id.
		/// </summary>
		public ArrayList GetLogicRookie(int id)
		{
			if (!this.m_MapLogicRookie.ContainsKey(id))
			{
				return null;
			}
			return this.m_MapLogicRookie[id];
		}

		/// <summary>
		/// Computes (starFactor * damage + nLv * damageStep * starStepFactor) * skillFactor. With
		/// damage 100, damageStep 10, nLv 5, star factors 1.2 and 1.5 and a ball factor of 1, it
		/// gives (120 + 75) * 1 = 195. The ball data is looked up at id * 1000, so id 12 uses entry
		/// 12000, which GetBallData creates if it is missing.
		/// </summary>
		public float GetSkillPower(int idSkill, int nStar, int nLv, int id)
		{
			SkillParam skillData = this.GetSkillData(idSkill);
			float starFactor = this.GetStarFactor(nStar);
			float starStepFactor = this.GetStarStepFactor(nStar);
			float skillFactor = this.GetBallData(id * 1000).GetSkillFactor();
			return (starFactor * skillData.damage + nLv * skillData.damageStep * starStepFactor) * skillFactor;
		}

		/// <summary>
		/// This getter and the three after it read one field of the skill from GetSkillData.
		/// </summary>
		public string GetSkillName(int idSkill)
		{
			return this.GetSkillData(idSkill).name;
		}

		public string GetSkillDesc(int idSkill)
		{
			return this.GetSkillData(idSkill).desc;
		}

		public string GetSkillAtlasName(int idSkill)
		{
			return this.GetSkillData(idSkill).atlas;
		}

		public string GetSkillSpriteName(int idSkill)
		{
			return this.GetSkillData(idSkill).icon;
		}

		public int GetSkillCD(int idSkill)
		{
			return this.GetSkillData(idSkill).nCD;
		}
	}
}
