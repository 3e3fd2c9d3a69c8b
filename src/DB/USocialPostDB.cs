/*
 * One post of the social app: author, content type, text key with its parameters, publish date,
 * likes, image and whether it stays on top. Saved with the game.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using MelroTia;
using MelroTia.SavedataSystem.Internal;

namespace DB
{
    [Serializable]
    public class USocialPostDB : DAOData
    {
        [SerializeField] private int _id;
        [SerializeField] private YoutuberID _youtuber;
        [SerializeField] private USocialContent _content_type;
        [SerializeField] private string _text;
        [SerializeField] private string _param1;
        [SerializeField] private string _param2;
        [SerializeField] private string _param3;
        [SerializeField] private float _publish_date;
        [SerializeField] private int _likes;
        [SerializeField] private bool _player_like;
        [SerializeField] private bool _viewed;
        [SerializeField] private string _image_addressable_key;
        [SerializeField] private bool _show_gray_trends;
        [SerializeField] private bool _stay_on_top;
        [SerializeField] private YoutuberID _stay_on_top_youtuber;
        public int id { get => _id; set => _id = value; }
        public YoutuberID youtuber { get => _youtuber; set => _youtuber = value; }
        public USocialContent content_type { get => _content_type; set => _content_type = value; }
        public string text { get => _text; set => _text = value; }
        public string param1 { get => _param1; set => _param1 = value; }
        public string param2 { get => _param2; set => _param2 = value; }
        public string param3 { get => _param3; set => _param3 = value; }
        public float publish_date { get => _publish_date; set => _publish_date = value; }
        public int likes { get => _likes; set => _likes = value; }
        public bool player_like { get => _player_like; set => _player_like = value; }
        public bool viewed { get => _viewed; set => _viewed = value; }
        public string image_addressable_key { get => _image_addressable_key; set => _image_addressable_key = value; }
        public bool show_gray_trends { get => _show_gray_trends; set => _show_gray_trends = value; }
        public bool stay_on_top { get => _stay_on_top; set => _stay_on_top = value; }
        public YoutuberID stay_on_top_youtuber { get => _stay_on_top_youtuber; set => _stay_on_top_youtuber = value; }

        public USocialPostDB() { }
        public USocialPostDB(USocialPostDB o)
        {
            _id = o._id;
            _youtuber = o._youtuber;
            _content_type = o._content_type;
            _text = o._text;
            _param1 = o._param1;
            _param2 = o._param2;
            _param3 = o._param3;
            _publish_date = o._publish_date;
            _likes = o._likes;
            _player_like = o._player_like;
            _viewed = o._viewed;
            _image_addressable_key = o._image_addressable_key;
            _show_gray_trends = o._show_gray_trends;
            _stay_on_top = o._stay_on_top;
            _stay_on_top_youtuber = o._stay_on_top_youtuber;
        }

        public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
        {
            string[] fields = tsv.Split('\t');
            if (fields.Length < numberOfFields)
            {
                Debug.Log("<color=yellow>Wrong parse data USocialPostDB " + fields.Length + " " + numberOfFields + "</color>");
                return false;
            }
            int index = 0;
            if (traductor[index] >= 0) { _id = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _youtuber = parseenum<YoutuberID>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _content_type = parseenum<USocialContent>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _text = parsestring(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _param1 = parsestring(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _param2 = parsestring(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _param3 = parsestring(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _publish_date = parsefloat(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _likes = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _player_like = parsebool(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _viewed = parsebool(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _image_addressable_key = parsestring(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _show_gray_trends = parsebool(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _stay_on_top = parsebool(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _stay_on_top_youtuber = parseenum<YoutuberID>(fields[traductor[index]]); } index++;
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
            translator[index] = campoList.IndexOf("youtuber"); index++;
            translator[index] = campoList.IndexOf("content_type"); index++;
            translator[index] = campoList.IndexOf("text"); index++;
            translator[index] = campoList.IndexOf("param1"); index++;
            translator[index] = campoList.IndexOf("param2"); index++;
            translator[index] = campoList.IndexOf("param3"); index++;
            translator[index] = campoList.IndexOf("publish_date"); index++;
            translator[index] = campoList.IndexOf("likes"); index++;
            translator[index] = campoList.IndexOf("player_like"); index++;
            translator[index] = campoList.IndexOf("viewed"); index++;
            translator[index] = campoList.IndexOf("image_addressable_key"); index++;
            translator[index] = campoList.IndexOf("show_gray_trends"); index++;
            translator[index] = campoList.IndexOf("stay_on_top"); index++;
            translator[index] = campoList.IndexOf("stay_on_top_youtuber"); index++;
            return campoList.Count;
        }

        public override string FormatData()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(_id).Append('\t');
            sb.Append(_youtuber).Append('\t');
            sb.Append(_content_type).Append('\t');
            if (_text != null) sb.Append(_text.Replace("\n", "\\n")); sb.Append('\t');
            if (_param1 != null) sb.Append(_param1.Replace("\n", "\\n")); sb.Append('\t');
            if (_param2 != null) sb.Append(_param2.Replace("\n", "\\n")); sb.Append('\t');
            if (_param3 != null) sb.Append(_param3.Replace("\n", "\\n")); sb.Append('\t');
            sb.Append(_publish_date).Append('\t');
            sb.Append(_likes).Append('\t');
            sb.Append(_player_like).Append('\t');
            sb.Append(_viewed).Append('\t');
            if (_image_addressable_key != null) sb.Append(_image_addressable_key.Replace("\n", "\\n")); sb.Append('\t');
            sb.Append(_show_gray_trends).Append('\t');
            sb.Append(_stay_on_top).Append('\t');
            sb.Append(_stay_on_top_youtuber).Append('\t');
            return sb.ToString();
        }

        public override string GetColumnNames()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("id").Append('\t');
            sb.Append("youtuber").Append('\t');
            sb.Append("content_type").Append('\t');
            sb.Append("text").Append('\t');
            sb.Append("param1").Append('\t');
            sb.Append("param2").Append('\t');
            sb.Append("param3").Append('\t');
            sb.Append("publish_date").Append('\t');
            sb.Append("likes").Append('\t');
            sb.Append("player_like").Append('\t');
            sb.Append("viewed").Append('\t');
            sb.Append("image_addressable_key").Append('\t');
            sb.Append("show_gray_trends").Append('\t');
            sb.Append("stay_on_top").Append('\t');
            sb.Append("stay_on_top_youtuber").Append('\t');
            return sb.ToString();
        }
        public const string TextureFolder = "usocial";
        public string ImageId => "image_" + _id;

        // A post shows its addressable picture, or else the photo the player took for it.
        public void LoadPostImage(Action<Sprite> onLoaded)
        {
            if (!string.IsNullOrEmpty(_image_addressable_key))
            {
                Addressables.LoadAssetAsync<Sprite>(_image_addressable_key).Completed += handle => onLoaded?.Invoke(handle.Status == AsyncOperationStatus.Succeeded ? handle.Result : null);
                return;
            }
            SaveGamedataManagerBase.get.LoadTexture(GameManager.GameId, TextureFolder, ImageId, texture =>
                onLoaded?.Invoke(texture != null ? Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)) : null));
        }

        public void DeletePostImage()
        {
            if (SaveGamedataManagerBase.get != null) SaveGamedataManagerBase.get.RemoveTexture(GameManager.GameId, TextureFolder, ImageId);
        }
    }
}
