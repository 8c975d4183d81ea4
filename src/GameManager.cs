/*
 * Holds game state shared across scenes as a lazily created singleton. The first Instance access
 * builds it and loads the stage, gate, talk, tutorial and dialog tables from tab-separated text
 * resources; the last three are picked by system language. Init must then be called to load saved
 * progress and hint data from persistentDataPath, and both files are XOR-encoded with a repeating
 * key. Progress maps a stage name to a star count, which is raised only when a better result
 * arrives and is rewritten to disk on each change. The remaining members carry scene names, hint
 * points and flags that scenes set and read across loads.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using System.Collections.Generic;

//---------------------------
//	game manager
//---------------------------
public class GameManager {

	public const bool SHOW_DEBUG_BUTTON = false;		//debug用ボタンを表示
	public const bool GLOBAL_MODE = false;				//global版


	//未プレイ扱い
	public const int STAGE_OPEN = -1;
	/// <summary>
	/// STAGE_OPEN and STAGE_READY are written to the play file as bytes 0xFF and 0xFE by the (byte)
	/// cast in WritePlayData, and ReadPlayData turns those bytes back into -1 and -2.
	/// </summary>
	public const int STAGE_READY = -2;
	//プレイしていない場合に返す
	public const int STAGE_NULL = -3;

	//クリア数の限界値
	public const int STAGE_MAX = 60;


	//シングルトン
	static GameManager m_instance;

	public FontStyle CHN_FONT_STYLE = FontStyle.Normal;
	public FontStyle EN_FONT_STYLE = FontStyle.Normal;
	public int JA_FONT_SIZE = 25;
	public FontStyle JA_FONT_STYLE = FontStyle.Bold;
	public int CHN_FONT_SIZE = 25;
	public int EN_FONT_SIZE = 20;

	//プレイデータ用暗号鍵
	byte[] m_enckey = new byte[]{0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08};
	byte[] m_hintkey = new byte[]{0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08};

	string m_outputFileName = "stages.dat";
	string m_hintFileName = "hint.dat";

	int m_lastIndex;
	/// <summary>
	/// ClearHintData restores this default and the epoch below; ReadHintData replaces both with the
	/// saved values.
	/// </summary>
	int m_hintPoint = 10;
	int m_stagePlayCount;
	string m_sceneName;
	string m_lastSceneName;
	string m_lastClearedName;

	DateTime m_lastAdTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	bool m_isInit;
	bool m_isClear;
	bool m_isGPSLogin;
	int m_hintStatus;

	/// <summary>
	/// Maps an area number to the stars needed to open it; GetNeededStarsByArea reads it.
	/// </summary>
	Dictionary<int, int> m_gateDic;
	Dictionary<int, string> m_stageDic;
	Dictionary<string, int> m_stageReverseDic;
	/// <summary>
	/// Keyed by stage name, not index. Values are stars 0 to 3, or the negative STAGE_OPEN /
	/// STAGE_READY codes.
	/// </summary>
	Dictionary<string, int> m_stageStars;
	Dictionary<int, TalkContent> m_talkDic;
	Dictionary<int, string> m_tutorialDic;
	Dictionary<int, string> m_dialogDic;

	private GameManager()
	{
		m_stageStars = new Dictionary<string, int>();
		m_stageReverseDic = new Dictionary<string, int>();
		m_stageDic = new Dictionary<int, string>();
		m_gateDic = new Dictionary<int, int>();
		m_talkDic = new Dictionary<int, TalkContent>();
		m_tutorialDic = new Dictionary<int, string>();
		m_dialogDic = new Dictionary<int, string>();
	}

	//---------------------------------------------
	//	シングルトン
	//---------------------------------------------
	public static GameManager Instance {
		get {
			// The masters are loaded once, here. A missing resource makes Resources.Load return
			// null, and the .text access then throws out of this first Instance call.
			if ( m_instance == null ) {
				m_instance = new GameManager();
				//各マスターの読み込み
				m_instance.ReadStageMaster();
				m_instance.ReadGateMaster();
				m_instance.ReadTalkMaster();
				m_instance.ReadTutorialMaster();
				m_instance.ReadDialogMaster();
			}
			return m_instance;
		}
	}

	//---------------------------------------------
	//	初期化
	//---------------------------------------------
	public void Init()
	{
		// The masters are already loaded by Instance, so Init only adds saved data. Calling it
		// again rereads both files over the values held in memory.
		ReadPlayData();
		ReadHintData();
		m_isInit = true;
	}

	//---------------------------------------------
	//	クリアした数を取得
	//---------------------------------------------
	public int GetPlayStageCount()
	{
		// Counts every recorded stage, including ones stored with 0 stars or a negative status
		// code, not only cleared ones.
		return m_stageStars.Count;
	}

	//---------------------------------------------
	//	Get//Set
	//---------------------------------------------
	public string SceneName {
		get { return m_sceneName; }
		set { m_sceneName = value; }
	}

	public int LastIndex {
		get { return m_lastIndex; }
		set { m_lastIndex = value; }
	}

	public int HintStatus {
		get { return m_hintStatus; }
		set { m_hintStatus = value; }
	}

	public int HintPoint {
		get { return m_hintPoint; }
		set { m_hintPoint = value; }
	}

	public int StagePlayCount {
		get { return m_stagePlayCount; }
		set { m_stagePlayCount = value; }
	}

	public DateTime LastAdTime {
		get { return m_lastAdTime; }
		set { m_lastAdTime = value; }
	}

	public bool IsInit {
		get { return m_isInit; }
		set { m_isInit = value; }
	}

	public bool IsClearStage {
		get { return m_isClear; }
		set { m_isClear = value; }
	}

	public bool IsGPSLogin {
		get { return m_isGPSLogin; }
		set { m_isGPSLogin = value; }
	}

	public string LastClearedName {
		get { return m_lastClearedName; }
		set { m_lastClearedName = value; }
	}

	//---------------------------------------------
	//	シーン遷移
	//---------------------------------------------
	public void ChangeScene( string name )
	{
		// Records the scene being left before loading, so GetLastSceneName returns the previous
		// scene.
		m_lastSceneName = Application.loadedLevelName;
		m_sceneName = name;
		Application.LoadLevel(name);
	}

	public void ReloadScene()
	{
		m_lastSceneName = Application.loadedLevelName;
		// Unlike ChangeScene, this leaves m_sceneName unchanged.
		Application.LoadLevel(Application.loadedLevelName);
	}

	public string GetLastSceneName()
	{
		return m_lastSceneName;
	}

	//---------------------------------------------
	//	ステージマスター読み込み
	//---------------------------------------------
	public void ReadStageMaster()
	{
		var resource = Resources.Load("Master/stages") as TextAsset;
		string data = resource.text;

		//行に分割
		var lines = data.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
		foreach(var line in lines) {

			//行分解
			var items = line.Split("\t"[0]);
			if(items == null || items.Length <= 0) {
				continue;
			}

			// Every row needs a numeric first column and a second column, or int.Parse or items[1]
			// throws out of this method.
			int index = int.Parse(items[0]);
			string name = items[1];

			//ステージ名にインデックスふってるので被りは許容しない
			if(m_stageDic.ContainsKey(index)) {
				Debug.Log("Bad stage index. Already used : " + index + " : "+ name);
			} else {
				m_stageDic.Add(index, name);
			}

			//ステージ名による逆引きテーブルを作成
			if(m_stageReverseDic.ContainsKey(name)) {
				Debug.Log("Bad stage name. Already used : " + index + " : "+ name);
				continue;
			}
			m_stageReverseDic.Add(name, index);
		}
	}

	//indexからステージ名を検索
	public string GetStageNameByIndex(int index)
	{
		if(m_stageDic.ContainsKey(index)) {
			return m_stageDic[index];
		}
		// An empty string means an unknown index; AddStageCoinByIndex checks for it.
		return string.Empty;
	}

	//ステージ名からindexを検索
	public int GetStageIndexByName(string name)
	{
		if(m_stageReverseDic.ContainsKey(name)) {
			return m_stageReverseDic[name];
		}
		// Returns -1 for an unknown name, which the index > 0 test in FindLastActiveIndex skips.
		return -1;
	}

	//---------------------------------------------
	//	ゲート解放条件マスター読み込み
	//---------------------------------------------
	public void ReadGateMaster()
	{
		var resource = Resources.Load("Master/areaGates") as TextAsset;
		string data = resource.text;

		//行に分割
		var lines = data.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
		foreach(var line in lines) {

			//行分解
			var items = line.Split("\t"[0]);
			if(items == null || items.Length <= 0) {
				continue;
			}

			int index = 0, gate = 0;
			try {
				index = int.Parse(items[0]);
				gate = int.Parse(items[1]);
			} catch {
				// A row that fails to parse ends the whole read; empty lines are already dropped.
				break;
			}

			if(m_gateDic.ContainsKey(index)) {
				Debug.Log("Bad gate index. Already used : " + index + " : "+ gate);
				continue;
			}
			m_gateDic.Add(index, gate);
		}
	}

	//ワールド開放の条件を取得
	public int GetNeededStarsByArea(int area)
	{
		if(m_gateDic.ContainsKey(area)) {
			return m_gateDic[area];
		}
		// Returns -1 when the area has no gate row.
		return -1;
	}

	//---------------------------------------------
	//	クリア確認ダイアログマスター読み込み
	//---------------------------------------------
	public void ReadDialogMaster()  {

		string name = "Master/dialogList_";

		// Only Japanese and Chinese have their own files; every other system language loads the
		// English one.
		if(Application.systemLanguage == SystemLanguage.Japanese) {
            name += "ja";
		} else if(Application.systemLanguage == SystemLanguage.Chinese) {
			name += "cn";
		} else {
			name += "en";
		}

        TextAsset resource = Resources.Load(name) as TextAsset;
		string data = resource.text;

		//行に分割
		var lines = data.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
		foreach(var line in lines) {

			//行分解
			var items = line.Split("\t"[0]);
			if(items == null || items.Length <= 0) {
				continue;
			}

			int stage = 0;
			try {
				stage = int.Parse(items[0]);
			} catch {
				// As in the gate reader, a row whose first column is not a number ends the whole
				// read instead of being skipped.
				break;
			}
			// "<br>" in the master text becomes the platform newline.
			string text = items[1].Replace("<br>", Environment.NewLine);

			if(m_dialogDic.ContainsKey(stage)) {
				Debug.Log("Bad tutorial index. Already used : " + stage + " : "+ text);
				continue;
			}
			m_dialogDic.Add(stage, text);
		}
	}

	//---------------------------------------------
	//	トークマスター読み込み
	//---------------------------------------------
	public void ReadTalkMaster()  {

		string name = "Master/talkList_";

		if(Application.systemLanguage == SystemLanguage.Japanese) {
            name += "ja";
		} else if(Application.systemLanguage == SystemLanguage.Chinese) {
			name += "cn";
		} else {
			name += "en";
		}

        TextAsset resource = Resources.Load(name) as TextAsset;
		string data = resource.text;

		//行に分割
		var lines = data.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
		foreach(var line in lines) {

			//行分解
			var items = line.Split("\t"[0]);
			if(items == null || items.Length <= 0) {
				continue;
			}

			int stage = 0, index = 0;
			try {
				stage = int.Parse(items[0]);
				index = int.Parse(items[1]);
			} catch {
				break;
			}

			TalkContent content = new TalkContent();
			content.index = index;
			content.prefab = items[2];
			content.name = items[3];
			content.text = items[4].Replace("<br>", Environment.NewLine);

			// A repeated stage/index pair keeps the first line read.
			if(m_talkDic.ContainsKey(stage*100 + index)) {
				Debug.Log("Bad talk index. Already used : " + stage + " : "+ index);
				continue;
			}
			m_talkDic.Add(stage*100 + index, content);
		}
	}

	public List<TalkContent> GetTalkList(int stage)
	{
		List<TalkContent> contents = new List<TalkContent>();
		for(int i = 1; i < 100; i++) {
			int index = stage*100 + i;
			if(m_talkDic.ContainsKey(index)) {
				TalkContent c = m_talkDic[index];
				contents.Add(c);
			} else {
				break;
			}
		}
		return contents;	
	}

	//---------------------------------------------
	//	チュートリアルマスター読み込み
	//---------------------------------------------
	public void ReadTutorialMaster()  {

		string name = "Master/tutorialList_";

		if(Application.systemLanguage == SystemLanguage.Japanese) {
            name += "ja";
		} else if(Application.systemLanguage == SystemLanguage.Chinese) {
			name += "cn";
		} else {
			name += "en";
		}

        TextAsset resource = Resources.Load(name) as TextAsset;
		string data = resource.text;

		//行に分割
		var lines = data.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
		foreach(var line in lines) {

			//行分解
			var items = line.Split("\t"[0]);
			if(items == null || items.Length <= 0) {
				continue;
			}

			int index = 0;
			try {
				index = int.Parse(items[0]);
			} catch {
				break;
			}
			string text = items[1].Replace("<br>", Environment.NewLine);

			if(m_tutorialDic.ContainsKey(index)) {
				Debug.Log("Bad tutorial index. Already used : " + index + " : "+ text);
				continue;
			}
			m_tutorialDic.Add(index, text);
		}
	}

	public string GetTutorialText(int index)
	{
		if(m_tutorialDic.ContainsKey(index)) {
			return m_tutorialDic[index];
		}
		return string.Empty;
	}


	public string GetDialogText(int index)
	{
		if(m_dialogDic.ContainsKey(index)) {
			return m_dialogDic[index];
		}
		return string.Empty;
	}

	//---------------------------------------------
	//	コイン情報を記録
	//---------------------------------------------
	public void AddStageCoinByIndex(int index, int coin, int coinMax)
	{
		string name = GetStageNameByIndex(index);
		if(name != string.Empty) {
			AddStageCoin(name, coin, coinMax);
		}
	}

	public void AddStageCoin(string name, int coin, int coinMax)
	{
		int starCount = 0;

		// Collecting all coins, or a stage with no coins, gives 3 stars, and this check runs
		// before the division, so there is never a divide by zero. A negative coin value is stored
		// as a status code. Otherwise integer division is used, so 5 of 8 coins gives 15/8 = 1.
		if(coin == coinMax || coinMax == 0) {
			starCount = 3;
		} else if(coin < 0) {
			starCount = coin;
		} else {
			starCount = coin *3/coinMax;
		}

		// Only a higher value replaces the stored one and triggers a save; an equal or lower
		// result changes nothing.
		if(m_stageStars.ContainsKey(name)) {
			if(m_stageStars[name] < starCount) {
				m_stageStars[name] = starCount;
				WritePlayData();
			}
		} else {
			m_stageStars.Add(name, starCount);
			WritePlayData();
		}
	}

	public int FindLastActiveIndex()
	{
		int activeIndex = 0;
		int index = 0;

		foreach(var starsKey in m_stageStars.Keys) {
			index = GetStageIndexByName(starsKey);
			// Returns the highest stage index among recorded names, or 0 when none of them is
			// found in the stage master.
			if(index > 0 && index > activeIndex) {
				activeIndex = index;
			}
		}
		return activeIndex;
	}

	//エリア単位の累積獲得数取得
	public int CountAreaStars(int areaNumber)
	{
		// Each area holds five stages, so area 3 covers stages 11 to 15. The stars > 0 test leaves
		// out negative status codes.
		int start = 5 * (areaNumber - 1) + 1;
		int end = 5 * areaNumber;

		int ret = 0;
		for(int k = start; k <= end; k++) {
			string name = GetStageNameByIndex(k);
			int stars = GameManager.Instance.GetStageStar(name);
			if(stars > 0) {
				ret += stars;
			}
		}
		return ret;
	}

	//名前からクリアデータを取得
	public int GetStageStar(string name)
	{
		if(m_stageStars.ContainsKey(name)) {
			return m_stageStars[name];
		}
		return STAGE_NULL;
	}

	//indexからクリアデータを取得
	public int GetStageStarByIndex(int index)
	{
		string name = GetStageNameByIndex(index);
		return GetStageStar(name);
	}

	//---------------------------------------------
	//	プレイデータ書き出し
	//---------------------------------------------
	public void WritePlayData()
	{
		// Each stage is written as a length byte, the UTF-8 name bytes and a star byte, and the
		// whole buffer is then XORed.
		FileInfo info = new FileInfo(Application.persistentDataPath + "/" + m_outputFileName);

		using(MemoryStream output = new MemoryStream())
		{
			// The true flag only affects GetPreamble; GetBytes writes no byte-order mark.
			UTF8Encoding ue = new UTF8Encoding(true);

			foreach(var starsKey in m_stageStars.Keys) 
			{
				byte[] name = ue.GetBytes(starsKey);
				output.WriteByte((byte)name.Length);
				output.Write(name, 0, name.Length);
				output.WriteByte((byte)m_stageStars[starsKey]);
			}
			byte[] array = output.ToArray();

			//暗号化
			for(int i = 0; i < array.Length; i++) {
				// Each byte is XORed with the key byte at its position modulo the key length, so
				// the same loop in ReadPlayData undoes it.
				array[i] ^= m_enckey[i%m_enckey.Length];
			}
			// FileInfo.Create replaces any existing file, so stages removed from the map disappear
			// from disk.
			using(FileStream outputStream = info.Create())
			{
				outputStream.Write(array, 0, array.Length);
			}
		}
	}

	//---------------------------------------------
	//	プレイデータ読み込み
	//---------------------------------------------
	public void ReadPlayData() 
	{
		FileInfo info = new FileInfo(Application.persistentDataPath + "/" + m_outputFileName);

		if(!info.Exists) {
			return;
		}

		using(MemoryStream input = new MemoryStream())
		{
			UTF8Encoding ue = new UTF8Encoding(true);
			using(FileStream inputStream = info.OpenRead())
			{
				byte[] buffer = new byte[4096];
				// Reads the whole file into memory in 4096-byte chunks.
				while (true)
				{
					int size = inputStream.Read(buffer, 0, buffer.Length);
					if (size <= 0) break;
					input.Write(buffer, 0, size);
				}
			}

			byte[] array = input.ToArray();

			for(int i = 0; i < array.Length; i++) {
				array[i] ^= m_enckey[i%m_enckey.Length];
			}

			int offset = 0;
			while(offset < array.Length) 
			{
				int length = array[offset];
				++offset;

				// A length taken from one byte is 0 to 255. The record also needs a star byte
				// after the name, so with a 10-byte array at offset 1, length 8 is accepted (star
				// at index 9) but length 9 stops the read.
				if (length < 0 || offset + length >= array.Length) {
					break;
				}

				byte[] name = new byte[length];
				Array.Copy(array, offset, name, 0, length);
				offset += length;

				string starsKey = ue.GetString(name);

				int stars = array[offset];
				++offset;
				// 0xFF and 0xFE become the negative status codes; any other value is taken as a
				// star count.
				if (stars == 0xFF) {
					stars = GameManager.STAGE_OPEN;
				}
				if (stars == 0xFE) {
					stars = GameManager.STAGE_READY;
				}

				// Existing entries are overwritten, so reading replaces in-memory values with the
				// saved ones.
				if(m_stageStars.ContainsKey(starsKey)) {
					m_stageStars[starsKey] = stars;
				} else {
					m_stageStars.Add(starsKey, stars);
				}
			}
		}
	}

	//---------------------------------------------
	//	プレイデータ削除
	//---------------------------------------------
	public void ClearPlayData()
	{
		m_stageStars.Clear();
		File.Delete(Application.persistentDataPath + "/" + m_outputFileName);
	}

	//---------------------------------------------
	//	指定したステージのデータを削除
	//---------------------------------------------
	public void ClearStageData(string name)
	{
		m_stageStars.Remove(name);
        WritePlayData();
	}

	//---------------------------------------------
	//	ヒントの残りを書き出し
	//---------------------------------------------
	public void WriteHintData()
	{
		FileInfo info = new FileInfo(Application.persistentDataPath + "/" + m_hintFileName);

		using(MemoryStream output = new MemoryStream())
		{
			// The layout is hint points in two bytes, low byte first, then the eight bytes of
			// DateTime.ToBinary, low byte first, which makes ten bytes before the XOR.
			output.WriteByte((byte)((m_hintPoint >> 00) & 0xFF));
			output.WriteByte((byte)((m_hintPoint >> 8) & 0xFF));

			long work = m_lastAdTime.ToBinary();
			for(int i = 0; i < 8; i++) {
				output.WriteByte((byte)((work >> 00) & 0xFF));
				work = work >> 8;
			}

			byte[] array = output.ToArray();

			for(int i = 0; i < array.Length; i++) {
				array[i] ^= m_hintkey[i%m_hintkey.Length];
			}

			// OpenWrite keeps the existing file length, but every write is the same ten bytes, so
			// it always covers the earlier contents.
			using(FileStream outputStream = info.OpenWrite())
			{
				outputStream.Write(array, 0, array.Length);
			}
		}
	}

	//---------------------------------------------
	//	ヒント情報読み込み
	//---------------------------------------------
	public void ReadHintData() 
	{
		FileInfo info = new FileInfo(Application.persistentDataPath + "/" + m_hintFileName);

		if(!info.Exists) {
			return;
		}

		using(MemoryStream input = new MemoryStream())
		{
			using(FileStream inputStream = info.OpenRead())
			{
				byte[] buffer = new byte[4096];
				while (true)
				{
					int size = inputStream.Read(buffer, 0, buffer.Length);
					if (size <= 0) break;
					input.Write(buffer, 0, size);
				}
			}

			byte[] array = input.ToArray();

			for(int i = 0; i < array.Length; i++) {
				array[i] ^= m_hintkey[i%m_hintkey.Length];
			}

			// Reverses the layout and expects at least ten bytes. Bytes 0 and 1 give the points,
			// and bytes 9 down to 2 are shifted in so that byte 2 ends up lowest.
			m_hintPoint = array[0+1] << 8 | array[0+0];

			long work = 0;
			for(int i = 9; i >= 2; i--) {
				work = work << 8;
				work |= array[i];
			}

			// If FromBinary rejects the value, m_lastAdTime keeps whatever it held before.
			try {
				m_lastAdTime = DateTime.FromBinary(work);
			} catch {
			}
		}
	}

	//---------------------------------------------
	//	ヒント情報削除
	//---------------------------------------------
	public void ClearHintData()
	{
	 	// Same defaults as the field initializers.
	 	m_hintPoint = 10;
		m_lastAdTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		File.Delete(Application.persistentDataPath + "/" + m_hintFileName);
	}
}
