/*
 * One video of the player: its scores, edit and publish times, state and what it earned
 * (views, followers, money). Columns as in VideoDAO.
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
    public class Video : DAOData
    {
        [SerializeField] private int _id;
        [SerializeField] private bool _is_deleted;
        [SerializeField] private string _title;
        [SerializeField] private int _score;
        [SerializeField] private int _score_recording;
        [SerializeField] private int _score_editor;
        [SerializeField] private int _score_trending;
        [SerializeField] private int _score_item;
        [SerializeField] private float _create_time;
        [SerializeField] private float _start_edit_time;
        [SerializeField] private float _end_edit_time;
        [SerializeField] private float _endvideo_time;
        [SerializeField] private float _publish_time;
        [SerializeField] private float _lastupdate_time;
        [SerializeField] private VideoPublishState _state;
        [SerializeField] private int _followers;
        [SerializeField] private int _views;
        [SerializeField] private float _money;
        [SerializeField] private int _id_channel;
        [SerializeField] private int _num_clips;
        [SerializeField] private int _curve;
        [SerializeField] private string _screenplay;
        [SerializeField] private RecordDifficulty _record_difficulty;
        [SerializeField] private int _pupularity_points;
        [SerializeField] private string _miniature_id;
        [SerializeField] private string _miniature_overlay_id;
        [SerializeField] private int _clickbait_id;
        [SerializeField] private VideoEffect _effect;
        [SerializeField] private string _effect_data;
        [SerializeField] private int _likes;
        [SerializeField] private int _dislikes;
        [SerializeField] private int _id_edit_work;
        [SerializeField] private int _views_followers;
        [SerializeField] private int _views_organic;
        [SerializeField] private int _new_followers_hidden;
        [SerializeField] private int _money_hidden;
        [SerializeField] private bool _is_new;
        [SerializeField] private bool _not_monetizable;
        [SerializeField] private bool _copyright;
        [SerializeField] private float _copyright_takedown_time;
        [SerializeField] private bool _audio_postproduced;
        [SerializeField] private int _lastDay_followers;
        [SerializeField] private int _lastDay_views;
        [SerializeField] private float _lastDay_money;
        [SerializeField] private float _clip_connection_rate;
        [SerializeField] private bool _all_clips_connected;
        [SerializeField] private float _average_time_left_recording_percent;
        [SerializeField] private bool _situations_not_responded;
        [SerializeField] private int _starting_render_points;
        [SerializeField] private int _ending_render_points;
        [SerializeField] private int _num_effects_used;
        [SerializeField] private int _num_clips_final;
        [SerializeField] private bool _good_start_clip;
        [SerializeField] private bool _good_end_clip;
        [SerializeField] private string _screenplay_name;
        [SerializeField] private int _num_audio_stars;
        public int id { get => _id; set => _id = value; }
        public bool is_deleted { get => _is_deleted; set => _is_deleted = value; }
        public string title { get => _title; set => _title = value; }
        public int score { get => _score; set => _score = value; }
        public int score_recording { get => _score_recording; set => _score_recording = value; }
        public int score_editor { get => _score_editor; set => _score_editor = value; }
        public int score_trending { get => _score_trending; set => _score_trending = value; }
        public int score_item { get => _score_item; set => _score_item = value; }
        public float create_time { get => _create_time; set => _create_time = value; }
        public float start_edit_time { get => _start_edit_time; set => _start_edit_time = value; }
        public float end_edit_time { get => _end_edit_time; set => _end_edit_time = value; }
        public float endvideo_time { get => _endvideo_time; set => _endvideo_time = value; }
        public float publish_time { get => _publish_time; set => _publish_time = value; }
        public float lastupdate_time { get => _lastupdate_time; set => _lastupdate_time = value; }
        public VideoPublishState state { get => _state; set => _state = value; }
        public int followers { get => _followers; set => _followers = value; }
        public int views { get => _views; set => _views = value; }
        public float money { get => _money; set => _money = value; }
        public int id_channel { get => _id_channel; set => _id_channel = value; }
        public int num_clips { get => _num_clips; set => _num_clips = value; }
        public int curve { get => _curve; set => _curve = value; }
        public string screenplay { get => _screenplay; set => _screenplay = value; }
        public RecordDifficulty record_difficulty { get => _record_difficulty; set => _record_difficulty = value; }
        public int pupularity_points { get => _pupularity_points; set => _pupularity_points = value; }
        public string miniature_id { get => _miniature_id; set => _miniature_id = value; }
        public string miniature_overlay_id { get => _miniature_overlay_id; set => _miniature_overlay_id = value; }
        public int clickbait_id { get => _clickbait_id; set => _clickbait_id = value; }
        public VideoEffect effect { get => _effect; set => _effect = value; }
        public string effect_data { get => _effect_data; set => _effect_data = value; }
        public int likes { get => _likes; set => _likes = value; }
        public int dislikes { get => _dislikes; set => _dislikes = value; }
        public int id_edit_work { get => _id_edit_work; set => _id_edit_work = value; }
        public int views_followers { get => _views_followers; set => _views_followers = value; }
        public int views_organic { get => _views_organic; set => _views_organic = value; }
        public int new_followers_hidden { get => _new_followers_hidden; set => _new_followers_hidden = value; }
        public int money_hidden { get => _money_hidden; set => _money_hidden = value; }
        public bool is_new { get => _is_new; set => _is_new = value; }
        public bool not_monetizable { get => _not_monetizable; set => _not_monetizable = value; }
        public bool copyright { get => _copyright; set => _copyright = value; }
        public float copyright_takedown_time { get => _copyright_takedown_time; set => _copyright_takedown_time = value; }
        public bool audio_postproduced { get => _audio_postproduced; set => _audio_postproduced = value; }
        public int lastDay_followers { get => _lastDay_followers; set => _lastDay_followers = value; }
        public int lastDay_views { get => _lastDay_views; set => _lastDay_views = value; }
        public float lastDay_money { get => _lastDay_money; set => _lastDay_money = value; }
        public float clip_connection_rate { get => _clip_connection_rate; set => _clip_connection_rate = value; }
        public bool all_clips_connected { get => _all_clips_connected; set => _all_clips_connected = value; }
        public float average_time_left_recording_percent { get => _average_time_left_recording_percent; set => _average_time_left_recording_percent = value; }
        public bool situations_not_responded { get => _situations_not_responded; set => _situations_not_responded = value; }
        public int starting_render_points { get => _starting_render_points; set => _starting_render_points = value; }
        public int ending_render_points { get => _ending_render_points; set => _ending_render_points = value; }
        public int num_effects_used { get => _num_effects_used; set => _num_effects_used = value; }
        public int num_clips_final { get => _num_clips_final; set => _num_clips_final = value; }
        public bool good_start_clip { get => _good_start_clip; set => _good_start_clip = value; }
        public bool good_end_clip { get => _good_end_clip; set => _good_end_clip = value; }
        public string screenplay_name { get => _screenplay_name; set => _screenplay_name = value; }
        public int num_audio_stars { get => _num_audio_stars; set => _num_audio_stars = value; }

        public Video() { }
        public Video(Video o)
        {
            _id = o._id;
            _is_deleted = o._is_deleted;
            _title = o._title;
            _score = o._score;
            _score_recording = o._score_recording;
            _score_editor = o._score_editor;
            _score_trending = o._score_trending;
            _score_item = o._score_item;
            _create_time = o._create_time;
            _start_edit_time = o._start_edit_time;
            _end_edit_time = o._end_edit_time;
            _endvideo_time = o._endvideo_time;
            _publish_time = o._publish_time;
            _lastupdate_time = o._lastupdate_time;
            _state = o._state;
            _followers = o._followers;
            _views = o._views;
            _money = o._money;
            _id_channel = o._id_channel;
            _num_clips = o._num_clips;
            _curve = o._curve;
            _screenplay = o._screenplay;
            _record_difficulty = o._record_difficulty;
            _pupularity_points = o._pupularity_points;
            _miniature_id = o._miniature_id;
            _miniature_overlay_id = o._miniature_overlay_id;
            _clickbait_id = o._clickbait_id;
            _effect = o._effect;
            _effect_data = o._effect_data;
            _likes = o._likes;
            _dislikes = o._dislikes;
            _id_edit_work = o._id_edit_work;
            _views_followers = o._views_followers;
            _views_organic = o._views_organic;
            _new_followers_hidden = o._new_followers_hidden;
            _money_hidden = o._money_hidden;
            _is_new = o._is_new;
            _not_monetizable = o._not_monetizable;
            _copyright = o._copyright;
            _copyright_takedown_time = o._copyright_takedown_time;
            _audio_postproduced = o._audio_postproduced;
            _lastDay_followers = o._lastDay_followers;
            _lastDay_views = o._lastDay_views;
            _lastDay_money = o._lastDay_money;
            _clip_connection_rate = o._clip_connection_rate;
            _all_clips_connected = o._all_clips_connected;
            _average_time_left_recording_percent = o._average_time_left_recording_percent;
            _situations_not_responded = o._situations_not_responded;
            _starting_render_points = o._starting_render_points;
            _ending_render_points = o._ending_render_points;
            _num_effects_used = o._num_effects_used;
            _num_clips_final = o._num_clips_final;
            _good_start_clip = o._good_start_clip;
            _good_end_clip = o._good_end_clip;
            _screenplay_name = o._screenplay_name;
            _num_audio_stars = o._num_audio_stars;
        }

        public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
        {
            string[] fields = tsv.Split('\t');
            if (fields.Length < numberOfFields)
            {
                Debug.Log("<color=yellow>Wrong parse data Video " + fields.Length + " " + numberOfFields + "</color>");
                return false;
            }
            int index = 0;
            if (traductor[index] >= 0) { _id = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _is_deleted = parsebool(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _title = parsestring(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _score = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _score_recording = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _score_editor = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _score_trending = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _score_item = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _create_time = parsefloat(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _start_edit_time = parsefloat(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _end_edit_time = parsefloat(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _endvideo_time = parsefloat(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _publish_time = parsefloat(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _lastupdate_time = parsefloat(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _state = parseenum<VideoPublishState>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _followers = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _views = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _money = parsefloat(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _id_channel = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _num_clips = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _curve = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _screenplay = parsestring(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _record_difficulty = parseenum<RecordDifficulty>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _pupularity_points = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _miniature_id = parsestring(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _miniature_overlay_id = parsestring(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _clickbait_id = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _effect = parseenum<VideoEffect>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _effect_data = parsestring(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _likes = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _dislikes = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _id_edit_work = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _views_followers = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _views_organic = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _new_followers_hidden = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _money_hidden = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _is_new = parsebool(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _not_monetizable = parsebool(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _copyright = parsebool(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _copyright_takedown_time = parsefloat(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _audio_postproduced = parsebool(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _lastDay_followers = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _lastDay_views = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _lastDay_money = parsefloat(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _clip_connection_rate = parsefloat(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _all_clips_connected = parsebool(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _average_time_left_recording_percent = parsefloat(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _situations_not_responded = parsebool(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _starting_render_points = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _ending_render_points = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _num_effects_used = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _num_clips_final = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _good_start_clip = parsebool(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _good_end_clip = parsebool(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _screenplay_name = parsestring(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _num_audio_stars = parseint(fields[traductor[index]]); } index++;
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
            translator[index] = campoList.IndexOf("is_deleted"); index++;
            translator[index] = campoList.IndexOf("title"); index++;
            translator[index] = campoList.IndexOf("score"); index++;
            translator[index] = campoList.IndexOf("score_recording"); index++;
            translator[index] = campoList.IndexOf("score_editor"); index++;
            translator[index] = campoList.IndexOf("score_trending"); index++;
            translator[index] = campoList.IndexOf("score_item"); index++;
            translator[index] = campoList.IndexOf("create_time"); index++;
            translator[index] = campoList.IndexOf("start_edit_time"); index++;
            translator[index] = campoList.IndexOf("end_edit_time"); index++;
            translator[index] = campoList.IndexOf("endvideo_time"); index++;
            translator[index] = campoList.IndexOf("publish_time"); index++;
            translator[index] = campoList.IndexOf("lastupdate_time"); index++;
            translator[index] = campoList.IndexOf("state"); index++;
            translator[index] = campoList.IndexOf("followers"); index++;
            translator[index] = campoList.IndexOf("views"); index++;
            translator[index] = campoList.IndexOf("money"); index++;
            translator[index] = campoList.IndexOf("id_channel"); index++;
            translator[index] = campoList.IndexOf("num_clips"); index++;
            translator[index] = campoList.IndexOf("curve"); index++;
            translator[index] = campoList.IndexOf("screenplay"); index++;
            translator[index] = campoList.IndexOf("record_difficulty"); index++;
            translator[index] = campoList.IndexOf("pupularity_points"); index++;
            translator[index] = campoList.IndexOf("miniature_id"); index++;
            translator[index] = campoList.IndexOf("miniature_overlay_id"); index++;
            translator[index] = campoList.IndexOf("clickbait_id"); index++;
            translator[index] = campoList.IndexOf("effect"); index++;
            translator[index] = campoList.IndexOf("effect_data"); index++;
            translator[index] = campoList.IndexOf("likes"); index++;
            translator[index] = campoList.IndexOf("dislikes"); index++;
            translator[index] = campoList.IndexOf("id_edit_work"); index++;
            translator[index] = campoList.IndexOf("views_followers"); index++;
            translator[index] = campoList.IndexOf("views_organic"); index++;
            translator[index] = campoList.IndexOf("new_followers_hidden"); index++;
            translator[index] = campoList.IndexOf("money_hidden"); index++;
            translator[index] = campoList.IndexOf("is_new"); index++;
            translator[index] = campoList.IndexOf("not_monetizable"); index++;
            translator[index] = campoList.IndexOf("copyright"); index++;
            translator[index] = campoList.IndexOf("copyright_takedown_time"); index++;
            translator[index] = campoList.IndexOf("audio_postproduced"); index++;
            translator[index] = campoList.IndexOf("lastDay_followers"); index++;
            translator[index] = campoList.IndexOf("lastDay_views"); index++;
            translator[index] = campoList.IndexOf("lastDay_money"); index++;
            translator[index] = campoList.IndexOf("clip_connection_rate"); index++;
            translator[index] = campoList.IndexOf("all_clips_connected"); index++;
            translator[index] = campoList.IndexOf("average_time_left_recording_percent"); index++;
            translator[index] = campoList.IndexOf("situations_not_responded"); index++;
            translator[index] = campoList.IndexOf("starting_render_points"); index++;
            translator[index] = campoList.IndexOf("ending_render_points"); index++;
            translator[index] = campoList.IndexOf("num_effects_used"); index++;
            translator[index] = campoList.IndexOf("num_clips_final"); index++;
            translator[index] = campoList.IndexOf("good_start_clip"); index++;
            translator[index] = campoList.IndexOf("good_end_clip"); index++;
            translator[index] = campoList.IndexOf("screenplay_name"); index++;
            translator[index] = campoList.IndexOf("num_audio_stars"); index++;
            return campoList.Count;
        }

        public override string FormatData()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(_id).Append('\t');
            sb.Append(_is_deleted).Append('\t');
            if (_title != null) sb.Append(_title.Replace("\n", "\\n")); sb.Append('\t');
            sb.Append(_score).Append('\t');
            sb.Append(_score_recording).Append('\t');
            sb.Append(_score_editor).Append('\t');
            sb.Append(_score_trending).Append('\t');
            sb.Append(_score_item).Append('\t');
            sb.Append(_create_time).Append('\t');
            sb.Append(_start_edit_time).Append('\t');
            sb.Append(_end_edit_time).Append('\t');
            sb.Append(_endvideo_time).Append('\t');
            sb.Append(_publish_time).Append('\t');
            sb.Append(_lastupdate_time).Append('\t');
            sb.Append(_state).Append('\t');
            sb.Append(_followers).Append('\t');
            sb.Append(_views).Append('\t');
            sb.Append(_money).Append('\t');
            sb.Append(_id_channel).Append('\t');
            sb.Append(_num_clips).Append('\t');
            sb.Append(_curve).Append('\t');
            if (_screenplay != null) sb.Append(_screenplay.Replace("\n", "\\n")); sb.Append('\t');
            sb.Append(_record_difficulty).Append('\t');
            sb.Append(_pupularity_points).Append('\t');
            if (_miniature_id != null) sb.Append(_miniature_id.Replace("\n", "\\n")); sb.Append('\t');
            if (_miniature_overlay_id != null) sb.Append(_miniature_overlay_id.Replace("\n", "\\n")); sb.Append('\t');
            sb.Append(_clickbait_id).Append('\t');
            sb.Append(_effect).Append('\t');
            if (_effect_data != null) sb.Append(_effect_data.Replace("\n", "\\n")); sb.Append('\t');
            sb.Append(_likes).Append('\t');
            sb.Append(_dislikes).Append('\t');
            sb.Append(_id_edit_work).Append('\t');
            sb.Append(_views_followers).Append('\t');
            sb.Append(_views_organic).Append('\t');
            sb.Append(_new_followers_hidden).Append('\t');
            sb.Append(_money_hidden).Append('\t');
            sb.Append(_is_new).Append('\t');
            sb.Append(_not_monetizable).Append('\t');
            sb.Append(_copyright).Append('\t');
            sb.Append(_copyright_takedown_time).Append('\t');
            sb.Append(_audio_postproduced).Append('\t');
            sb.Append(_lastDay_followers).Append('\t');
            sb.Append(_lastDay_views).Append('\t');
            sb.Append(_lastDay_money).Append('\t');
            sb.Append(_clip_connection_rate).Append('\t');
            sb.Append(_all_clips_connected).Append('\t');
            sb.Append(_average_time_left_recording_percent).Append('\t');
            sb.Append(_situations_not_responded).Append('\t');
            sb.Append(_starting_render_points).Append('\t');
            sb.Append(_ending_render_points).Append('\t');
            sb.Append(_num_effects_used).Append('\t');
            sb.Append(_num_clips_final).Append('\t');
            sb.Append(_good_start_clip).Append('\t');
            sb.Append(_good_end_clip).Append('\t');
            if (_screenplay_name != null) sb.Append(_screenplay_name.Replace("\n", "\\n")); sb.Append('\t');
            sb.Append(_num_audio_stars).Append('\t');
            return sb.ToString();
        }

        public override string GetColumnNames()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("id").Append('\t');
            sb.Append("is_deleted").Append('\t');
            sb.Append("title").Append('\t');
            sb.Append("score").Append('\t');
            sb.Append("score_recording").Append('\t');
            sb.Append("score_editor").Append('\t');
            sb.Append("score_trending").Append('\t');
            sb.Append("score_item").Append('\t');
            sb.Append("create_time").Append('\t');
            sb.Append("start_edit_time").Append('\t');
            sb.Append("end_edit_time").Append('\t');
            sb.Append("endvideo_time").Append('\t');
            sb.Append("publish_time").Append('\t');
            sb.Append("lastupdate_time").Append('\t');
            sb.Append("state").Append('\t');
            sb.Append("followers").Append('\t');
            sb.Append("views").Append('\t');
            sb.Append("money").Append('\t');
            sb.Append("id_channel").Append('\t');
            sb.Append("num_clips").Append('\t');
            sb.Append("curve").Append('\t');
            sb.Append("screenplay").Append('\t');
            sb.Append("record_difficulty").Append('\t');
            sb.Append("pupularity_points").Append('\t');
            sb.Append("miniature_id").Append('\t');
            sb.Append("miniature_overlay_id").Append('\t');
            sb.Append("clickbait_id").Append('\t');
            sb.Append("effect").Append('\t');
            sb.Append("effect_data").Append('\t');
            sb.Append("likes").Append('\t');
            sb.Append("dislikes").Append('\t');
            sb.Append("id_edit_work").Append('\t');
            sb.Append("views_followers").Append('\t');
            sb.Append("views_organic").Append('\t');
            sb.Append("new_followers_hidden").Append('\t');
            sb.Append("money_hidden").Append('\t');
            sb.Append("is_new").Append('\t');
            sb.Append("not_monetizable").Append('\t');
            sb.Append("copyright").Append('\t');
            sb.Append("copyright_takedown_time").Append('\t');
            sb.Append("audio_postproduced").Append('\t');
            sb.Append("lastDay_followers").Append('\t');
            sb.Append("lastDay_views").Append('\t');
            sb.Append("lastDay_money").Append('\t');
            sb.Append("clip_connection_rate").Append('\t');
            sb.Append("all_clips_connected").Append('\t');
            sb.Append("average_time_left_recording_percent").Append('\t');
            sb.Append("situations_not_responded").Append('\t');
            sb.Append("starting_render_points").Append('\t');
            sb.Append("ending_render_points").Append('\t');
            sb.Append("num_effects_used").Append('\t');
            sb.Append("num_clips_final").Append('\t');
            sb.Append("good_start_clip").Append('\t');
            sb.Append("good_end_clip").Append('\t');
            sb.Append("screenplay_name").Append('\t');
            sb.Append("num_audio_stars").Append('\t');
            return sb.ToString();
        }
        const float MinutesPerDay = 24f * 60f;
        [NonSerialized] public List<VideoClip> videoClips = new List<VideoClip>();

        static DAO Db => ManagerSingleton<DataManager>.get != null ? ManagerSingleton<DataManager>.get.db : null;

        public void LoadClips(DAO db)
        {
            videoClips = db.VideoClip.FillData(c => c.video_id == _id, (a, b) => a.id.CompareTo(b.id));
        }

        public List<VideoTrend> LoadTrends(DAO db) => db.VideoTrend.FillById_Video(_id);

        public List<ItemID> LoadItems(DAO db) => db.VideoItem.FillById_Video(_id).ConvertAll(o => new ItemID(o.id_item));

        int ClipCount => Db != null ? Db.VideoClip.FillByVideo_Id(_id).Count : Math.Max(videoClips.Count, _num_clips);

        // Edit times are per clip, in minutes of game time; the result is in days.
        public float GetEditAudioTime(GameBalanceDAO balance) => Math.Max(1, ClipCount) * balance.TimeEditAudioPerClip.value / MinutesPerDay;
        public float GetEditVideoTime(GameBalanceDAO balance) => Math.Max(1, ClipCount) * balance.TimeEditVideoPerClip.value / MinutesPerDay;

        public void StartEditingAudio(int idInv, float time, GameBalanceDAO balance)
        {
            StartEditing(VideoPublishState.EditingAudio, idInv, time, GetEditAudioTime(balance));
        }

        public void StartEditingVideo(int idInv, float time, GameBalanceDAO balance)
        {
            float editTime = GetEditVideoTime(balance);
            if (ManagerSingleton<DataManager>.get != null && ManagerSingleton<DataManager>.get.WorkbenchTrees != null)
                editTime = ManagerSingleton<DataManager>.get.WorkbenchTrees.GetEndTimeBonus(editTime, global::UnlockableTrees.ScreenplayBonusData.Type.TimeReductionVideoEdit);
            StartEditing(VideoPublishState.EditingVideo, idInv, time, editTime);
        }

        void StartEditing(VideoPublishState editState, int idInv, float time, float editTime)
        {
            _id_edit_work = idInv;
            _state = editState;
            _start_edit_time = time;
            _end_edit_time = time + editTime;
        }

        // The edited video goes online with its final score, the one its result shows: its life
        // (length, views, followers, money) starts with the next status update.
        public void UpdateVideoToUploading(int videoScore, List<VideoClip> clips, float connectionRate, bool connected)
        {
            _score_editor = videoScore;
            _clip_connection_rate = connectionRate;
            _all_clips_connected = connected;
            _num_clips_final = clips.Count;
            _copyright = clips.Exists(c => c.state == VideoClipState.Copyright);
            _not_monetizable = clips.Exists(c => c.state == VideoClipState.NotMonetization);
            if (string.IsNullOrEmpty(_miniature_id) && clips.Count > 0) _miniature_id = clips[0].GetTextureId(0);
            if (Db != null) _score_trending = GetTrendScore(Db.VideoTrend.GetVideoTrendsPopularity(_id));
            if (Db != null) _score = GetFinalScore(Db);
            _state = VideoPublishState.Published;
            _publish_time = _lastupdate_time = ManagerSingleton<TimeManager>.get != null ? ManagerSingleton<TimeManager>.get.Time.Value : 0f;
            _endvideo_time = 0f;
            _views = _followers = _lastDay_views = _lastDay_followers = 0;
            _money = _lastDay_money = 0f;
            List<Video> queue = ManagerSingleton<DataManager>.get != null ? ManagerSingleton<DataManager>.get.videosQueue?.videosInProgress : null;
            if (queue != null && !queue.Contains(this)) queue.Add(this);
            // The channel counts the published video; the subscribers take it in, and the clickbait it goes out with, as their engagement rows say.
            if (Db == null) return;
            ManagerSingleton<DataManager>.get.utubeChannel.num_videos++;
            ManagerSingleton<DataManager>.get.subs.RegisterAction(EngagementAction.VideoPublish);
            ClickbaitEffects clickbait = Db.ClickbaitEffects.GetByID(_clickbait_id);
            if (clickbait != null) ManagerSingleton<DataManager>.get.subs.RegisterAction(clickbait.subs_engagement);
        }

        public void SetScoreItem(int scoreItem, int numItems)
        {
            _score_item = numItems > 0 ? scoreItem : -1;
        }

        // The weighted total of the parts of the score, each part on the 0..5 scale of its slider.
        int GetFinalScore(DAO db)
        {
            VideoProgressionBalanceDAO weights = db.VideoProgressionBalance;
            float total = Weight(weights.weight_score_recording) * _score_recording + Weight(weights.weight_score_editor) * GetScoreRangeEditor(_score_editor)
                + Weight(weights.weight_score_trending) * GetScoreRangeTrends(_score_trending) + Weight(weights.weight_score_item) * Math.Max(0, _score_item);
            return Mathf.RoundToInt(total);
        }

        static float Weight(VideoProgressionBalance row) => row != null ? row.value : 1f;

        // Advances the video to time: an edit ends when its time is up; a published video gains its
        // share of views, followers and money along its progress curve and ends with its life.
        public VideoDataChanges UpdateVideoStatus(float time, Channel channel, GameBalanceDAO balance, VideoProgressCurves curves)
        {
            VideoDataChanges changes = new VideoDataChanges();
            if (_state == VideoPublishState.EditingAudio || _state == VideoPublishState.EditingVideo)
            {
                if (time >= _end_edit_time)
                {
                    _state = _state == VideoPublishState.EditingAudio ? VideoPublishState.EditAudioEnd : VideoPublishState.EditVideoEnd;
                    changes.statusChanged = true;
                }
                return changes;
            }
            if (_state != VideoPublishState.Published) return changes;
            if (_endvideo_time <= _publish_time) Launch(channel, balance, curves);
            if ((int)time > (int)_lastupdate_time)
            {
                _lastDay_views = _views;
                _lastDay_followers = _followers;
                _lastDay_money = _money;
            }
            float end = _copyright ? Math.Min(_endvideo_time, _copyright_takedown_time) : _endvideo_time;
            float t = Mathf.Clamp01((Math.Min(time, end) - _publish_time) / (_endvideo_time - _publish_time));
            if (curves != null && curves.curves != null && _curve >= 0 && _curve < curves.curves.Count) t = Mathf.Clamp01(curves.curves[_curve].Evaluate(t));
            int newViews = (int)((_views_followers + _views_organic) * t);
            int newFollowers = (int)(_new_followers_hidden * t);
            changes.viewsDelta = newViews - _views;
            changes.followersDelta = newFollowers - _followers;
            _views = newViews;
            _followers = newFollowers;
            _money = _money_hidden * t;
            _lastupdate_time = time;
            if (time >= end)
            {
                if (end < _endvideo_time) _money = 0f;
                _state = VideoPublishState.Ended;
                changes.statusChanged = true;
            }
            return changes;
        }

        // Fixes the video's life from its score, the channel's followers and the balance table.
        void Launch(Channel channel, GameBalanceDAO balance, VideoProgressCurves curves)
        {
            float duration = Math.Max(1f, balance.VideoScoreDurationBaseDays.value + _score * balance.TimePublishedPerScore.value / 100f);
            _endvideo_time = _publish_time + duration;
            _copyright_takedown_time = _publish_time + duration * UnityEngine.Random.Range(0.2f, 0.6f);
            _curve = curves != null && curves.curves != null && curves.curves.Count > 0 ? UnityEngine.Random.Range(0, curves.curves.Count) : 0;
            float potential = balance.VideoScoreCurveBase.value + balance.VideoScoreCurveMultiplier.value * Mathf.Pow(Math.Max(0, _score), balance.VideoScoreCurveExponential.value / 100f);
            _views_organic = (int)Math.Min(potential, balance.VideoViewsMax.value);
            _views_followers = (int)Math.Min(channel.followers * balance.VideoScoreCurveRangeBPercent.value / 100f, balance.VideoViewsMax.value - _views_organic);
            _new_followers_hidden = (int)(_views_organic * balance.VideoScoreGrowth.value / 100f);
            _money_hidden = _not_monetizable ? 0 : (int)((long)(_views_organic + _views_followers) * balance.VideoMoney.value / Math.Max(1, balance.VideoMoneyViews.value));
        }

        public static int GetClipScore(List<VideoClip> clips, int index)
        {
            VideoClip clip = clips[index];
            int score = clip.state == VideoClipState.Corrupt ? 0 : clip.score;
            int links = index > 0 ? VideoClipDAO.GetConnectionScore(clips[index - 1], clip) : 0;
            GameBalanceDAO balance = Db?.GameBalance;
            if (links > 0) score += balance != null ? (links == 1 ? balance.ConnectionPoints1 : links == 2 ? balance.ConnectionPoints2 : balance.ConnectionPoints3).value : links;
            return score;
        }

        public static int GetVideoScore(List<VideoClip> clips, bool connected)
        {
            int score = 0;
            for (int i = 0; i < clips.Count; i++) score += GetClipScore(clips, i);
            if (connected && clips.Count > 1 && Db != null) score += Db.GameBalance.ConnectionPoints4.value;
            return score;
        }

        public static float GetVideoConnectionRate(List<VideoClip> clips)
        {
            if (clips.Count <= 1) return 1f;
            int linked = 0;
            for (int i = 1; i < clips.Count; i++) if (VideoClipDAO.GetConnectionScore(clips[i - 1], clips[i]) > 0) linked++;
            return linked / (float)(clips.Count - 1);
        }

        // The editor score that fills the slider: base plus a share per clip of the video.
        public int GetScoreRangeEditorMax()
        {
            GameBalanceDAO balance = Db.GameBalance;
            return Math.Max(1, balance.EditorRange_BaseScore.value + balance.EditorRange_Factor.value * Math.Max(1, ClipCount) * balance.EditorRange_BalanceMultiply.value / 100);
        }

        public float GetScoreRangeEditor(int editorScore) => Mathf.Clamp(5f * editorScore / GetScoreRangeEditorMax(), 0f, 5f);

        public static float GetScoreRangeTrends(int trendScore)
        {
            VideoProgressionBalance max = Db?.VideoProgressionBalance.trends_max_value;
            return max == null || max.value <= 0 ? 0f : Mathf.Clamp(5f * trendScore / max.value, 0f, 5f);
        }

        public int GetTrendScore(List<KeyValuePair<TrendName, TrendPopularity>> trends)
        {
            int score = 0;
            foreach (KeyValuePair<TrendName, TrendPopularity> trend in trends)
            {
                VideoTrendsBalance row = Db?.VideoTrendsBalance.GetByID((int)trend.Value);
                if (row != null) score += row.trend_score;
            }
            return score;
        }

        // The miniature of the video, or the first image of its first clip.
        public void GetClipPrevisualization(Action<Sprite> onLoaded)
        {
            if (!string.IsNullOrEmpty(_miniature_id))
            {
                SaveGamedataManagerBase.get.LoadTexture(GameManager.GameId, VideoClip.GetTextureFolder(), _miniature_id, texture =>
                    onLoaded?.Invoke(texture != null ? Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)) : null));
                return;
            }
            if (Db != null) LoadClips(Db);
            if (videoClips.Count > 0) videoClips[0].GetSpriteAsync(0, onLoaded);
            else onLoaded?.Invoke(null);
        }

        // Frees the clip images (the miniature stays) and the clip rows.
        public void DeleteVideoClipsTextures(DAO db)
        {
            foreach (VideoClip clip in db.VideoClip.FillByVideo_Id(_id))
            {
                for (int i = 0; i < VideoClip.NumImages; i++)
                    if (clip.GetTextureId(i) != _miniature_id) SaveGamedataManagerBase.get.RemoveTexture(GameManager.GameId, VideoClip.GetTextureFolder(), clip.GetTextureId(i));
                db.VideoClip.Delete(clip);
            }
            videoClips.Clear();
        }

        // Removes the video with its clips, trends, items and images; without removeRow the row is
        // only marked deleted, for RemoveEndedVideos to drop.
        public void DeleteVideo(DAO db, bool removeRow)
        {
            DeleteVideoClipsTextures(db);
            if (!string.IsNullOrEmpty(_miniature_id)) SaveGamedataManagerBase.get.RemoveTexture(GameManager.GameId, VideoClip.GetTextureFolder(), _miniature_id);
            db.VideoTrend.DeleteData(o => o.id_video == _id);
            db.VideoItem.DeleteData(o => o.id_video == _id);
            if (removeRow) db.Video.Delete(this);
            else _is_deleted = true;
            if (ManagerSingleton<DataManager>.get != null) ManagerSingleton<DataManager>.get.videosQueue?.videosInProgress?.Remove(this);
        }
    }
}
