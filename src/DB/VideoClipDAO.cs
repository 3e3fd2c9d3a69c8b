/*
 * Holds every VideoClip row in a dictionary keyed by id and answers lookups from it. Rows come in
 * through FillTranslator and AddParseData, which also raise the au counter to the highest id seen,
 * so that later Save calls can hand out fresh ids. A cached list view (dataList) is built lazily
 * by Fill and dropped to null whenever Save, Delete or Clean changes the dictionary; the predicate
 * queries read from that list. The GetBy, GetLastBy and FillBy families scan the dictionary
 * directly, and two static helpers compare the connection strings of consecutive clips.
 */
namespace DB
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	
	/// <summary>
    /// Esta clase maneja los datos VideoClip de nuestra base de datos. Tenemos métodos para grabar  (INSERT e UPDATE) y borrar  (DELETE)
    /// Los datos se guaradan en la lista data, si ve que la db esta cambiando, la borra 		
    /// </summary>
	
	public class VideoClipDAO : DAOTable<VideoClip>
	{
		
		/// <summary>
		/// Reference to the DAO passed to the constructor; it is only stored here.
		/// </summary>
		private DAO db;
		/// <summary>
		/// Primary store, one clip per id; a later insert under an existing id replaces the earlier
		/// clip.
		/// </summary>
		private Dictionary<int,VideoClip> data;
		
		
		public VideoClipDAO (DAO _db)
		{
			db = _db;
			data = new Dictionary<int, VideoClip> ();
			// Starting the cache at null makes the first Fill build it from the still empty
			// dictionary.
			dataList = null; 
			
			Init ();
		}
		/// <summary>
		/// Runs from the constructor; it names the table and leaves it writable, so Save and Delete
		/// do not throw.
		/// </summary>
		protected override void Init()
		{
			tableName = "VideoClip";
		
		
			isReadOnly = false;
		}
		
		/// <summary>
		/// Hands the header line to a throwaway VideoClip, which fills translator with the column
		/// mapping; the count it returns is passed back unchanged.
		/// </summary>
		public override int FillTranslator(string campos, int[] translator) {
			return new VideoClip().FillTranslator(campos, translator);
		}
		/// <summary>
		/// Each call parses one data line into a new clip using the translator from FillTranslator,
		/// so FillTranslator must run first.
		/// </summary>
		public override void AddParseData(string lineData, int[] translator, int numberOfFields) {
			VideoClip clip = new VideoClip();

			if (!clip.ParseData(lineData, translator, numberOfFields)) return;
			// A repeated id in the file overwrites the earlier row, so the last line for an id
			// wins.
			data[clip.id] = clip;
			// au tracks the largest loaded id, e.g. rows 3, 9, 5 leave au at 9 so the next
			// auto-increment starts above the file's ids.
			if (clip.id > au)
				au = clip.id;
		}
		
		/// <summary>
		/// Returns a new list on every call, unlike Fill, which hands back the shared cached list.
		/// </summary>
		public override List<VideoClip> GetListData()
		{
			return data.Values.ToList();
		}
		
		/// <summary>
		/// The column header text comes from a blank VideoClip instance, so it always matches the
		/// VideoClip field layout.
		/// </summary>
		public override string GetColumnNamesFormat() {
			VideoClip clip = new VideoClip();
			return clip.GetColumnNames();
		}
		
		/// <summary>
		/// Empties both the dictionary and the cache; au is not reset, so ids assigned after a
		/// clean keep counting from the old maximum.
		/// </summary>
		public override void Clean ()
		{
			data.Clear();
			dataList = null;
		}
		
		public override void FinishLoad()
		{
		}
		
		/// <summary>
		/// The clip computes the next counter value from au and the result is written back to au.
		/// </summary>
		private void AutoIncrement(VideoClip o)
		{
			au = o.AutoIncrement(au);
		}
		
		
		
		/// <summary>
		/// Callback used by UpdateData; it receives each matching stored clip, so changes it makes
		/// land on the objects in the table.
		/// </summary>
		public delegate void UpdateFunction(VideoClip obj); 
		
		
		/// <summary>
		/// Inserts or replaces by id; with autoinc false the caller's id is kept and an existing
		/// clip with that id is overwritten.
		/// </summary>
		public virtual void Save(VideoClip o,bool autoinc=true)
		{
			
			if(isReadOnly)
			{
				throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			}
			
			// Auto-increment runs before the dictionary write so the clip is stored under the id
			// it is given here.
			if(autoinc)
			AutoIncrement(o);
			
			
			data[o.id] = o;
			
			// Dropping the cache makes the next Fill include the saved clip.
			dataList = null;
			
		}
		
		/// <summary>
		/// Removes whatever entry has the same id as o, even if it is a different object; returns
		/// false and leaves the cache intact when the id is absent.
		/// </summary>
		public virtual bool Delete(VideoClip o)
		{
			if(isReadOnly)
			{
				throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
				
			}
			
			if(data.ContainsKey(o.id))
			{
				data.Remove(o.id);
				dataList = null;
				return true;
			}
			return false;
			
			
		}
		
		/// <summary>
		/// Busca por Primary Keys
		/// </summary>
		public VideoClip GetByID(int _pk) 
		{
			// TryGetValue leaves temp null on a miss, so an unknown id returns null rather than
			// throwing.
			VideoClip temp = null;
			data.TryGetValue(_pk, out temp);
			return temp;
		}
		
		/// <summary>
		/// Builds the cached list only when it was cleared; repeated calls return the same list
		/// instance, whose order follows the dictionary's enumeration.
		/// </summary>
		public List<VideoClip> Fill()
		{
			if(dataList == null)
				dataList = data.Values.ToList();
			return dataList;
		}
		
		/// <summary>
		/// A null predicate returns every id; otherwise only ids of clips the predicate accepts, in
		/// cache order.
		/// </summary>
		public List<int> GetIdsList(Predicate<VideoClip> pred)
		{
			List<int> ret = new List<int>();
			
			Fill();
			List<VideoClip> temp = null;
			if(pred == null) temp = dataList;
			else temp = dataList.FindAll(pred);
			foreach(var v in temp) ret.Add(v.id);
			
			return ret;
		}
		
		/// <summary>
		/// Asks FillData for at most one item and returns it, or null when nothing matches.
		/// </summary>
		public VideoClip GetData(Predicate<VideoClip> pred,  Comparison<VideoClip> comp = null, bool isShuffle = false) 
		{
			var l = FillData( pred, comp, 1, isShuffle);
			
			if(l.Count>0) return l[0];
			return null;
		}
		
		
		/// <summary>
		/// Filters, then either shuffles or sorts, then trims to limit; a null predicate copies all
		/// clips, and a comparison is ignored whenever isShuffle is true.
		/// </summary>
		public List<VideoClip> FillData(Predicate<VideoClip> pred,  Comparison<VideoClip> comp = null, int limit = -1, bool isShuffle = false) 
		{
			
			List<VideoClip> ret = new List<VideoClip>();
			
			if(pred != null) 
			{
				Fill();
				// With one result wanted and no ordering, Find stops at the first match instead of
				// collecting all matches.
				if(limit == 1 && isShuffle == false && comp == null) 
				{
					VideoClip temp = dataList.Find(pred);
					if(temp != null) ret.Add(temp);
					
				}
				else
				ret.AddRange(dataList.FindAll(pred));
				
			}
			else ret.AddRange(Fill());

			// Results are always a fresh list, so shuffling or sorting here never reorders the
			// cached list.
			if(isShuffle) ret.Shuffle();
			else if(comp != null) ret.Sort(comp);
					
			// Only limits of 1 or more trim; e.g. limit 3 with 5 matches removes 2 items, leaving the
			// first 3, while -1 keeps everything.
			if(limit >0 && limit < ret.Count) ret.RemoveRange(limit, ret.Count - limit);
			
			return ret;
		}
		
		
		/// <summary>
		/// A null predicate applies the callback to every clip; the cache is not cleared
		/// afterwards.
		/// </summary>
		public void UpdateData(UpdateFunction _updateFunc, Predicate<VideoClip> pred)
		{
			Fill();
			
			List<VideoClip> temp = null;
			if(pred == null) temp = dataList;
			else temp = dataList.FindAll(pred);

			// With a null callback nothing is touched, though Fill still builds the cache.
			if(_updateFunc!=null)
			foreach(var v in temp)
			{
				_updateFunc(v);
			}
		}
		
		/// <summary>
		/// A null predicate deletes every clip; each removal goes through Delete, so a read-only
		/// table throws on the first one.
		/// </summary>
		public void DeleteData(Predicate<VideoClip> pred)
		{
			Fill();
			
			List<VideoClip> temp = null;
			if(pred == null) temp = dataList;
			else temp = dataList.FindAll(pred);
			
			// temp still refers to the list taken before deletion starts; Delete only removes from
			// the dictionary and sets the field to null, so this loop is not disturbed.
			foreach(var v in temp)
			{
				Delete(v);
			}
			
		}
			
		/// <summary>
		/// The GetBy methods return the first clip in dictionary order whose field equals the
		/// argument, or null when none does.
		/// </summary>
		public VideoClip GetByPose(string _pose)
		{
			
			foreach(var v in data)
			{
				if(v.Value.pose == _pose)
					return v.Value;
			}
			return null;
		}
		/// <summary>
		/// Float equality is exact here, so a time that differs in the last bit does not match.
		/// </summary>
		public VideoClip GetByTime(float _time)
		{
			
			foreach(var v in data)
			{
				if(v.Value.time == _time)
					return v.Value;
			}
			return null;
		}
		public VideoClip GetByScore(int _score)
		{
			
			foreach(var v in data)
			{
				if(v.Value.score == _score)
					return v.Value;
			}
			return null;
		}
		public VideoClip GetByVideo_Id(int _video_id)
		{
			
			foreach(var v in data)
			{
				if(v.Value.video_id == _video_id)
					return v.Value;
			}
			return null;
		}
		/// <summary>
		/// Enum fields compare by value, so every clip in the given state qualifies and the first
		/// one found wins.
		/// </summary>
		public VideoClip GetByState(VideoClipState _state)
		{
			
			foreach(var v in data)
			{
				if(v.Value.state == _state)
					return v.Value;
			}
			return null;
		}
		public VideoClip GetByIs_Enter(bool _is_enter)
		{
			
			foreach(var v in data)
			{
				if(v.Value.is_enter == _is_enter)
					return v.Value;
			}
			return null;
		}
		public VideoClip GetByIs_Exit(bool _is_exit)
		{
			
			foreach(var v in data)
			{
				if(v.Value.is_exit == _is_exit)
					return v.Value;
			}
			return null;
		}
		public VideoClip GetByConnections_In(string _connections_in)
		{
			
			foreach(var v in data)
			{
				if(v.Value.connections_in == _connections_in)
					return v.Value;
			}
			return null;
		}
		public VideoClip GetByConnections_Out(string _connections_out)
		{
			
			foreach(var v in data)
			{
				if(v.Value.connections_out == _connections_out)
					return v.Value;
			}
			return null;
		}
		public VideoClip GetByQuality(int _quality)
		{
			
			foreach(var v in data)
			{
				if(v.Value.quality == _quality)
					return v.Value;
			}
			return null;
		}
		public VideoClip GetByErrors(int _errors)
		{
			
			foreach(var v in data)
			{
				if(v.Value.errors == _errors)
					return v.Value;
			}
			return null;
		}
		public VideoClip GetByTrendname(TrendName _trendName)
		{
			
			foreach(var v in data)
			{
				if(v.Value.trendName == _trendName)
					return v.Value;
			}
			return null;
		}
		public VideoClip GetByEffect(VideoEffect _effect)
		{
			
			foreach(var v in data)
			{
				if(v.Value.effect == _effect)
					return v.Value;
			}
			return null;
		}
		public VideoClip GetByEffect_Data(string _effect_data)
		{
			
			foreach(var v in data)
			{
				if(v.Value.effect_data == _effect_data)
					return v.Value;
			}
			return null;
		}
		public VideoClip GetByAudio_Quality(int _audio_quality)
		{
			
			foreach(var v in data)
			{
				if(v.Value.audio_quality == _audio_quality)
					return v.Value;
			}
			return null;
		}
		public VideoClip GetByEditor_Used(bool _editor_used)
		{
			
			foreach(var v in data)
			{
				if(v.Value.editor_used == _editor_used)
					return v.Value;
			}
			return null;
		}
		public VideoClip GetByEditor_Index(int _editor_index)
		{
			
			foreach(var v in data)
			{
				if(v.Value.editor_index == _editor_index)
					return v.Value;
			}
			return null;
		}
		public VideoClip GetByEditor_Render_Points(int _editor_render_points)
		{
			
			foreach(var v in data)
			{
				if(v.Value.editor_render_points == _editor_render_points)
					return v.Value;
			}
			return null;
		}
		public VideoClip GetByAudio_Postproduced(bool _audio_postproduced)
		{
			
			foreach(var v in data)
			{
				if(v.Value.audio_postproduced == _audio_postproduced)
					return v.Value;
			}
			return null;
		}
		/// <summary>
		/// The GetLastBy methods scan the whole dictionary and keep overwriting the result, so they
		/// return the last match in enumeration order, or null.
		/// </summary>
		public VideoClip GetLastByPose(string _pose)
		{
			VideoClip retorno = null;
			foreach(var v in data)
			{
				if(v.Value.pose == _pose)
					retorno = v.Value;
			}
			
			return retorno;
		}
		/// <summary>
		/// Same exact float comparison as GetByTime.
		/// </summary>
		public VideoClip GetLastByTime(float _time)
		{
			VideoClip retorno = null;
			foreach(var v in data)
			{
				if(v.Value.time == _time)
					retorno = v.Value;
			}
			
			return retorno;
		}
		public VideoClip GetLastByScore(int _score)
		{
			VideoClip retorno = null;
			foreach(var v in data)
			{
				if(v.Value.score == _score)
					retorno = v.Value;
			}
			
			return retorno;
		}
		public VideoClip GetLastByVideo_Id(int _video_id)
		{
			VideoClip retorno = null;
			foreach(var v in data)
			{
				if(v.Value.video_id == _video_id)
					retorno = v.Value;
			}
			
			return retorno;
		}
		public VideoClip GetLastByState(VideoClipState _state)
		{
			VideoClip retorno = null;
			foreach(var v in data)
			{
				if(v.Value.state == _state)
					retorno = v.Value;
			}
			
			return retorno;
		}
		public VideoClip GetLastByIs_Enter(bool _is_enter)
		{
			VideoClip retorno = null;
			foreach(var v in data)
			{
				if(v.Value.is_enter == _is_enter)
					retorno = v.Value;
			}
			
			return retorno;
		}
		public VideoClip GetLastByIs_Exit(bool _is_exit)
		{
			VideoClip retorno = null;
			foreach(var v in data)
			{
				if(v.Value.is_exit == _is_exit)
					retorno = v.Value;
			}
			
			return retorno;
		}
		public VideoClip GetLastByConnections_In(string _connections_in)
		{
			VideoClip retorno = null;
			foreach(var v in data)
			{
				if(v.Value.connections_in == _connections_in)
					retorno = v.Value;
			}
			
			return retorno;
		}
		public VideoClip GetLastByConnections_Out(string _connections_out)
		{
			VideoClip retorno = null;
			foreach(var v in data)
			{
				if(v.Value.connections_out == _connections_out)
					retorno = v.Value;
			}
			
			return retorno;
		}
		public VideoClip GetLastByQuality(int _quality)
		{
			VideoClip retorno = null;
			foreach(var v in data)
			{
				if(v.Value.quality == _quality)
					retorno = v.Value;
			}
			
			return retorno;
		}
		public VideoClip GetLastByErrors(int _errors)
		{
			VideoClip retorno = null;
			foreach(var v in data)
			{
				if(v.Value.errors == _errors)
					retorno = v.Value;
			}
			
			return retorno;
		}
		public VideoClip GetLastByTrendname(TrendName _trendName)
		{
			VideoClip retorno = null;
			foreach(var v in data)
			{
				if(v.Value.trendName == _trendName)
					retorno = v.Value;
			}
			
			return retorno;
		}
		public VideoClip GetLastByEffect(VideoEffect _effect)
		{
			VideoClip retorno = null;
			foreach(var v in data)
			{
				if(v.Value.effect == _effect)
					retorno = v.Value;
			}
			
			return retorno;
		}
		public VideoClip GetLastByEffect_Data(string _effect_data)
		{
			VideoClip retorno = null;
			foreach(var v in data)
			{
				if(v.Value.effect_data == _effect_data)
					retorno = v.Value;
			}
			
			return retorno;
		}
		public VideoClip GetLastByAudio_Quality(int _audio_quality)
		{
			VideoClip retorno = null;
			foreach(var v in data)
			{
				if(v.Value.audio_quality == _audio_quality)
					retorno = v.Value;
			}
			
			return retorno;
		}
		public VideoClip GetLastByEditor_Used(bool _editor_used)
		{
			VideoClip retorno = null;
			foreach(var v in data)
			{
				if(v.Value.editor_used == _editor_used)
					retorno = v.Value;
			}
			
			return retorno;
		}
		public VideoClip GetLastByEditor_Index(int _editor_index)
		{
			VideoClip retorno = null;
			foreach(var v in data)
			{
				if(v.Value.editor_index == _editor_index)
					retorno = v.Value;
			}
			
			return retorno;
		}
		public VideoClip GetLastByEditor_Render_Points(int _editor_render_points)
		{
			VideoClip retorno = null;
			foreach(var v in data)
			{
				if(v.Value.editor_render_points == _editor_render_points)
					retorno = v.Value;
			}
			
			return retorno;
		}
		public VideoClip GetLastByAudio_Postproduced(bool _audio_postproduced)
		{
			VideoClip retorno = null;
			foreach(var v in data)
			{
				if(v.Value.audio_postproduced == _audio_postproduced)
					retorno = v.Value;
			}
			
			return retorno;
		}
			
		/// <summary>
		/// The FillBy methods return a new list of every matching clip in dictionary order; an
		/// empty list, never null, when nothing matches.
		/// </summary>
		public List<VideoClip> FillByPose(string _pose)
		{	
			List<VideoClip> retorno = new List<VideoClip>();
			foreach(var v in data)
			{
				if(v.Value.pose == _pose)
					retorno.Add(v.Value);
			}
			
			return retorno;
		}
		/// <summary>
		/// Exact float match again; clips whose times differ only slightly fall into separate
		/// groups.
		/// </summary>
		public List<VideoClip> FillByTime(float _time)
		{	
			List<VideoClip> retorno = new List<VideoClip>();
			foreach(var v in data)
			{
				if(v.Value.time == _time)
					retorno.Add(v.Value);
			}
			
			return retorno;
		}
		public List<VideoClip> FillByScore(int _score)
		{	
			List<VideoClip> retorno = new List<VideoClip>();
			foreach(var v in data)
			{
				if(v.Value.score == _score)
					retorno.Add(v.Value);
			}
			
			return retorno;
		}
		public List<VideoClip> FillByVideo_Id(int _video_id)
		{	
			List<VideoClip> retorno = new List<VideoClip>();
			foreach(var v in data)
			{
				if(v.Value.video_id == _video_id)
					retorno.Add(v.Value);
			}
			
			return retorno;
		}
		public List<VideoClip> FillByState(VideoClipState _state)
		{	
			List<VideoClip> retorno = new List<VideoClip>();
			foreach(var v in data)
			{
				if(v.Value.state == _state)
					retorno.Add(v.Value);
			}
			
			return retorno;
		}
		public List<VideoClip> FillByIs_Enter(bool _is_enter)
		{	
			List<VideoClip> retorno = new List<VideoClip>();
			foreach(var v in data)
			{
				if(v.Value.is_enter == _is_enter)
					retorno.Add(v.Value);
			}
			
			return retorno;
		}
		public List<VideoClip> FillByIs_Exit(bool _is_exit)
		{	
			List<VideoClip> retorno = new List<VideoClip>();
			foreach(var v in data)
			{
				if(v.Value.is_exit == _is_exit)
					retorno.Add(v.Value);
			}
			
			return retorno;
		}
		public List<VideoClip> FillByConnections_In(string _connections_in)
		{	
			List<VideoClip> retorno = new List<VideoClip>();
			foreach(var v in data)
			{
				if(v.Value.connections_in == _connections_in)
					retorno.Add(v.Value);
			}
			
			return retorno;
		}
		public List<VideoClip> FillByConnections_Out(string _connections_out)
		{	
			List<VideoClip> retorno = new List<VideoClip>();
			foreach(var v in data)
			{
				if(v.Value.connections_out == _connections_out)
					retorno.Add(v.Value);
			}
			
			return retorno;
		}
		public List<VideoClip> FillByQuality(int _quality)
		{	
			List<VideoClip> retorno = new List<VideoClip>();
			foreach(var v in data)
			{
				if(v.Value.quality == _quality)
					retorno.Add(v.Value);
			}
			
			return retorno;
		}
		public List<VideoClip> FillByErrors(int _errors)
		{	
			List<VideoClip> retorno = new List<VideoClip>();
			foreach(var v in data)
			{
				if(v.Value.errors == _errors)
					retorno.Add(v.Value);
			}
			
			return retorno;
		}
		public List<VideoClip> FillByTrendname(TrendName _trendName)
		{	
			List<VideoClip> retorno = new List<VideoClip>();
			foreach(var v in data)
			{
				if(v.Value.trendName == _trendName)
					retorno.Add(v.Value);
			}
			
			return retorno;
		}
		public List<VideoClip> FillByEffect(VideoEffect _effect)
		{	
			List<VideoClip> retorno = new List<VideoClip>();
			foreach(var v in data)
			{
				if(v.Value.effect == _effect)
					retorno.Add(v.Value);
			}
			
			return retorno;
		}
		public List<VideoClip> FillByEffect_Data(string _effect_data)
		{	
			List<VideoClip> retorno = new List<VideoClip>();
			foreach(var v in data)
			{
				if(v.Value.effect_data == _effect_data)
					retorno.Add(v.Value);
			}
			
			return retorno;
		}
		public List<VideoClip> FillByAudio_Quality(int _audio_quality)
		{	
			List<VideoClip> retorno = new List<VideoClip>();
			foreach(var v in data)
			{
				if(v.Value.audio_quality == _audio_quality)
					retorno.Add(v.Value);
			}
			
			return retorno;
		}
		public List<VideoClip> FillByEditor_Used(bool _editor_used)
		{	
			List<VideoClip> retorno = new List<VideoClip>();
			foreach(var v in data)
			{
				if(v.Value.editor_used == _editor_used)
					retorno.Add(v.Value);
			}
			
			return retorno;
		}
		public List<VideoClip> FillByEditor_Index(int _editor_index)
		{	
			List<VideoClip> retorno = new List<VideoClip>();
			foreach(var v in data)
			{
				if(v.Value.editor_index == _editor_index)
					retorno.Add(v.Value);
			}
			
			return retorno;
		}
		public List<VideoClip> FillByEditor_Render_Points(int _editor_render_points)
		{	
			List<VideoClip> retorno = new List<VideoClip>();
			foreach(var v in data)
			{
				if(v.Value.editor_render_points == _editor_render_points)
					retorno.Add(v.Value);
			}
			
			return retorno;
		}
		public List<VideoClip> FillByAudio_Postproduced(bool _audio_postproduced)
		{	
			List<VideoClip> retorno = new List<VideoClip>();
			foreach(var v in data)
			{
				if(v.Value.audio_postproduced == _audio_postproduced)
					retorno.Add(v.Value);
			}
			
			return retorno;
		}
		
		
		/// <returns>Returns a number from 0 to 3 indicating the number of shared connections. 0 Not connected. 3 Fully connected</returns>
		public static int GetConnectionScore(VideoClip prev, VideoClip next)
		{
			// Counts positions where prev's outgoing string and next's incoming string both hold
			// '1'; positions holding any other equal character add nothing.
			int ret = 0;
			
			string prevc = prev.connections_out;
			string nextc = next.connections_in;
			// Only the overlapping prefix is compared, so extra characters in the longer string
			// are ignored; e.g. out "110" with in "011" matches only at index 1 and scores 1.
			int minLength = UnityEngine.Mathf.Min(prevc.Length, nextc.Length);
			for ( int i = 0; i < minLength; i++)
			{
				//si son iguales
				if(prevc[i].CompareTo(nextc[i])==0)
				{
					//y son 1, vale un punto cada uno
					if(prevc[i].CompareTo('1') == 0)
					{
						ret++;
						continue;
					}
				}
			}
			
			return ret;
		}
		
		/// <returns> La convinacion de links </returns>
		public static string GetConnections(string inLinks, string outLinks)
		{
			// The result starts as three '0' characters and only matching positions are copied in,
			// so with 0/1 strings it marks the positions where both inputs hold '1'.
			string ret = "000";
			
			int minLength = UnityEngine.Mathf.Min(inLinks.Length, outLinks.Length);
			
			for ( int i = 0; i < minLength; i++)
			{
				//si son iguales
				if(inLinks[i].CompareTo(outLinks[i])==0)
				{
					// Rebuilds the string with one character replaced; e.g. "101" and "100" agree
					// at indexes 0 and 1, giving "100".
					ret = new System.Text.StringBuilder(ret) { [i] = inLinks[i] }.ToString();
				}
			}
			
			return ret;
		}
			
	}
}
