/*
 * One recorded clip of a video: pose, score, quality, trend, effect and editing state.
 * Columns as in VideoClipDAO.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using MelroTia;
using MelroTia.SavedataSystem.Internal;

namespace DB
{
    [Serializable]
    public class VideoClip : DAOData
    {
        [SerializeField] private int _id;
        [SerializeField] private string _pose;
        [SerializeField] private float _time;
        [SerializeField] private int _score;
        [SerializeField] private int _video_id;
        [SerializeField] private VideoClipState _state;
        [SerializeField] private bool _is_enter;
        [SerializeField] private bool _is_exit;
        [SerializeField] private string _connections_in;
        [SerializeField] private string _connections_out;
        [SerializeField] private int _quality;
        [SerializeField] private int _errors;
        [SerializeField] private TrendName _trendName;
        [SerializeField] private VideoEffect _effect;
        [SerializeField] private string _effect_data;
        [SerializeField] private int _audio_quality;
        [SerializeField] private bool _editor_used;
        [SerializeField] private int _editor_index;
        [SerializeField] private int _editor_render_points;
        [SerializeField] private bool _audio_postproduced;
        public int id { get => _id; set => _id = value; }
        public string pose { get => _pose; set => _pose = value; }
        public float time { get => _time; set => _time = value; }
        public int score { get => _score; set => _score = value; }
        public int video_id { get => _video_id; set => _video_id = value; }
        public VideoClipState state { get => _state; set => _state = value; }
        public bool is_enter { get => _is_enter; set => _is_enter = value; }
        public bool is_exit { get => _is_exit; set => _is_exit = value; }
        public string connections_in { get => _connections_in; set => _connections_in = value; }
        public string connections_out { get => _connections_out; set => _connections_out = value; }
        public int quality { get => _quality; set => _quality = value; }
        public int errors { get => _errors; set => _errors = value; }
        public TrendName trendName { get => _trendName; set => _trendName = value; }
        public VideoEffect effect { get => _effect; set => _effect = value; }
        public string effect_data { get => _effect_data; set => _effect_data = value; }
        public int audio_quality { get => _audio_quality; set => _audio_quality = value; }
        public bool editor_used { get => _editor_used; set => _editor_used = value; }
        public int editor_index { get => _editor_index; set => _editor_index = value; }
        public int editor_render_points { get => _editor_render_points; set => _editor_render_points = value; }
        public bool audio_postproduced { get => _audio_postproduced; set => _audio_postproduced = value; }

        public VideoClip() { }
        public VideoClip(VideoClip o)
        {
            _id = o._id;
            _pose = o._pose;
            _time = o._time;
            _score = o._score;
            _video_id = o._video_id;
            _state = o._state;
            _is_enter = o._is_enter;
            _is_exit = o._is_exit;
            _connections_in = o._connections_in;
            _connections_out = o._connections_out;
            _quality = o._quality;
            _errors = o._errors;
            _trendName = o._trendName;
            _effect = o._effect;
            _effect_data = o._effect_data;
            _audio_quality = o._audio_quality;
            _editor_used = o._editor_used;
            _editor_index = o._editor_index;
            _editor_render_points = o._editor_render_points;
            _audio_postproduced = o._audio_postproduced;
        }

        public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
        {
            string[] fields = tsv.Split('\t');
            if (fields.Length < numberOfFields)
            {
                Debug.Log("<color=yellow>Wrong parse data VideoClip " + fields.Length + " " + numberOfFields + "</color>");
                return false;
            }
            int index = 0;
            if (traductor[index] >= 0) { _id = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _pose = parsestring(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _time = parsefloat(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _score = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _video_id = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _state = parseenum<VideoClipState>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _is_enter = parsebool(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _is_exit = parsebool(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _connections_in = parsestring(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _connections_out = parsestring(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _quality = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _errors = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _trendName = parseenum<TrendName>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _effect = parseenum<VideoEffect>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _effect_data = parsestring(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _audio_quality = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _editor_used = parsebool(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _editor_index = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _editor_render_points = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _audio_postproduced = parsebool(fields[traductor[index]]); } index++;
            return true;
        }

        public int AutoIncrement(int au)
        {
            if (_id == 0) _id = ++au;
            else if (_id >= au) au = _id + 1;
            return au;
        }

        public override int FillTranslator(string campos, int[] translator)
        {
            List<string> campoList = new List<string>(campos.Trim().Split('\t'));
            for (int i = 0; i < translator.Length; i++) translator[i] = -1;
            int index = 0;
            translator[index] = campoList.IndexOf("id"); index++;
            translator[index] = campoList.IndexOf("pose"); index++;
            translator[index] = campoList.IndexOf("time"); index++;
            translator[index] = campoList.IndexOf("score"); index++;
            translator[index] = campoList.IndexOf("video_id"); index++;
            translator[index] = campoList.IndexOf("state"); index++;
            translator[index] = campoList.IndexOf("is_enter"); index++;
            translator[index] = campoList.IndexOf("is_exit"); index++;
            translator[index] = campoList.IndexOf("connections_in"); index++;
            translator[index] = campoList.IndexOf("connections_out"); index++;
            translator[index] = campoList.IndexOf("quality"); index++;
            translator[index] = campoList.IndexOf("errors"); index++;
            translator[index] = campoList.IndexOf("trendName"); index++;
            translator[index] = campoList.IndexOf("effect"); index++;
            translator[index] = campoList.IndexOf("effect_data"); index++;
            translator[index] = campoList.IndexOf("audio_quality"); index++;
            translator[index] = campoList.IndexOf("editor_used"); index++;
            translator[index] = campoList.IndexOf("editor_index"); index++;
            translator[index] = campoList.IndexOf("editor_render_points"); index++;
            translator[index] = campoList.IndexOf("audio_postproduced"); index++;
            return campoList.Count;
        }

        public override string FormatData()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(_id).Append('\t');
            if (_pose != null) sb.Append(_pose.Replace("\n", "\\n")); sb.Append('\t');
            sb.Append(_time).Append('\t');
            sb.Append(_score).Append('\t');
            sb.Append(_video_id).Append('\t');
            sb.Append(_state).Append('\t');
            sb.Append(_is_enter).Append('\t');
            sb.Append(_is_exit).Append('\t');
            if (_connections_in != null) sb.Append(_connections_in.Replace("\n", "\\n")); sb.Append('\t');
            if (_connections_out != null) sb.Append(_connections_out.Replace("\n", "\\n")); sb.Append('\t');
            sb.Append(_quality).Append('\t');
            sb.Append(_errors).Append('\t');
            sb.Append(_trendName).Append('\t');
            sb.Append(_effect).Append('\t');
            if (_effect_data != null) sb.Append(_effect_data.Replace("\n", "\\n")); sb.Append('\t');
            sb.Append(_audio_quality).Append('\t');
            sb.Append(_editor_used).Append('\t');
            sb.Append(_editor_index).Append('\t');
            sb.Append(_editor_render_points).Append('\t');
            sb.Append(_audio_postproduced).Append('\t');
            return sb.ToString();
        }

        public override string GetColumnNames()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("id").Append('\t');
            sb.Append("pose").Append('\t');
            sb.Append("time").Append('\t');
            sb.Append("score").Append('\t');
            sb.Append("video_id").Append('\t');
            sb.Append("state").Append('\t');
            sb.Append("is_enter").Append('\t');
            sb.Append("is_exit").Append('\t');
            sb.Append("connections_in").Append('\t');
            sb.Append("connections_out").Append('\t');
            sb.Append("quality").Append('\t');
            sb.Append("errors").Append('\t');
            sb.Append("trendName").Append('\t');
            sb.Append("effect").Append('\t');
            sb.Append("effect_data").Append('\t');
            sb.Append("audio_quality").Append('\t');
            sb.Append("editor_used").Append('\t');
            sb.Append("editor_index").Append('\t');
            sb.Append("editor_render_points").Append('\t');
            sb.Append("audio_postproduced").Append('\t');
            return sb.ToString();
        }
        public const int NumImages = 3;
        [NonSerialized] private Texture2D[] textures = new Texture2D[NumImages];
        [NonSerialized] private Sprite[] sprites = new Sprite[NumImages];

        public static int GetUniqueId()
        {
            int max = 0;
            foreach (VideoClip clip in ManagerSingleton<DataManager>.get.db.VideoClip.Fill()) max = Math.Max(max, clip._id);
            return max + 1;
        }

        // The clip's base cost (a meme clip has its own) plus the render cost of each effect on it.
        public int GetRenderPointsCost(DAO db)
        {
            TrendData trend = _trendName != TrendName.None ? db.TrendData.GetByTrend(_trendName) : null;
            int cost = (trend != null && trend.type == TrendType.Meme ? db.GameBalance.RenderPointsMemeClip : db.GameBalance.RenderPointsClip).value;
            foreach (VideoEffectBalance effectBalance in db.VideoEffectBalance.Fill())
                if (effectBalance.effect != VideoEffect.None && (_effect & effectBalance.effect) == effectBalance.effect) cost += effectBalance.render_cost;
            return cost;
        }

        // Sets that many of the six link pins (three in, three out), picked at random.
        public void GeneratePins(int pins)
        {
            char[] links = "000000".ToCharArray();
            List<int> free = new List<int> { 0, 1, 2, 3, 4, 5 };
            for (int i = 0; i < Mathf.Clamp(pins, 0, 6); i++)
            {
                int pick = UnityEngine.Random.Range(0, free.Count);
                links[free[pick]] = '1';
                free.RemoveAt(pick);
            }
            _connections_in = new string(links, 0, 3);
            _connections_out = new string(links, 3, 3);
        }

        // Quality 1 (common) to 5 (legendary) by the share of the best clip score reached.
        public void GenerateVideoClipQuality()
        {
            int max = ManagerSingleton<DataManager>.get != null ? ManagerSingleton<DataManager>.get.db.GameBalance.VideoClipScoreMax.value : 0;
            _quality = max > 0 ? Mathf.Clamp(1 + _score * 5 / (max + 1), 1, 5) : 1;
        }

        public void SetClipState(ReactionEventFlag flag)
        {
            _state = (flag & ReactionEventFlag.Copyright) != 0 ? VideoClipState.Copyright : (flag & ReactionEventFlag.NoMonetizable) != 0 ? VideoClipState.NotMonetization : VideoClipState.None;
        }

        public void UseInEdition(bool used, int index = -1)
        {
            _editor_used = used;
            _editor_index = used ? index : -1;
        }

        public static string GetTextureFolder() => "videoclips";
        public static string GetTextureName() => "clip";
        public string GetTextureId(int index) => GetTextureName() + "_" + _id + "_" + index;

        // Keeps a copy: the capture reuses its texture for the next image.
        public void AddLoadedImage(int index, Texture2D texture)
        {
            Texture2D copy = new Texture2D(texture.width, texture.height);
            copy.SetPixels(texture.GetPixels());
            copy.Apply();
            textures[index] = copy;
            sprites[index] = null;
        }

        public void SaveAllImages()
        {
            for (int i = 0; i < NumImages; i++)
                if (textures[i] != null) SaveGamedataManagerBase.get.SaveTexture(GameManager.GameId, GetTextureFolder(), GetTextureId(i), textures[i]);
        }

        public void LoadImages(Action onComplete)
        {
            int pending = NumImages;
            for (int i = 0; i < NumImages; i++)
            {
                int index = i;
                SaveGamedataManagerBase.get.LoadTexture(GameManager.GameId, GetTextureFolder(), GetTextureId(index), texture =>
                {
                    if (texture != null) { textures[index] = texture; sprites[index] = null; }
                    if (--pending == 0) onComplete?.Invoke();
                });
            }
        }

        public Sprite GetSprite(int index)
        {
            if (sprites[index] == null && textures[index] != null)
                sprites[index] = Sprite.Create(textures[index], new Rect(0, 0, textures[index].width, textures[index].height), new Vector2(0.5f, 0.5f));
            return sprites[index];
        }

        public void GetSpriteAsync(int index, Action<Sprite> onLoaded)
        {
            if (GetSprite(index) != null) onLoaded?.Invoke(sprites[index]);
            else LoadImages(() => onLoaded?.Invoke(GetSprite(index)));
        }
    }
}
