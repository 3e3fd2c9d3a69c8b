/*
 * The static table of characters, keyed by YoutuberID, with the rules that span characters: who
 * lives with the player, inviting home, marrying and divorcing, the daily step of every character
 * and the names shown for them (random fans get generated names).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DB
{
    public class YoutuberDAO : DAOTable<Youtuber>
    {
        private DAO db;
        private Dictionary<YoutuberID, Youtuber> data;

        public enum InviteHomeResponse { Ok, OrderAccepted, NotMe, NotEnoughRelation, NotMarry, AlreadyLivingWithSomeone, AldreadyLivingWithMe }

        // Cheat: gifts are never capped by the daily and weekly limits.
        public bool UnlimitedGifts;

        public YoutuberDAO(DAO _db)
        {
            db = _db;
            data = new Dictionary<YoutuberID, Youtuber>();
            dataList = null;
            Init();
        }

        protected override void Init()
        {
            tableName = "Youtuber";
            isReadOnly = true;
        }

        public override int FillTranslator(string campos, int[] translator) => new Youtuber().FillTranslator(campos, translator);

        public override void AddParseData(string lineData, int[] translator, int numberOfFields)
        {
            Youtuber o = new Youtuber();
            if (!o.ParseData(lineData, translator, numberOfFields)) return;
            data[o.id] = o;
        }

        public override List<Youtuber> GetListData() => data.Values.ToList();
        public override string GetColumnNamesFormat() => new Youtuber().GetColumnNames();

        public override void Clean()
        {
            data.Clear();
            dataList = null;
        }

        public override void FinishLoad() { }

        public Youtuber GetByID(YoutuberID _pk)
        {
            data.TryGetValue(_pk, out Youtuber o);
            return o;
        }

        public List<Youtuber> Fill()
        {
            if (dataList == null) dataList = data.Values.ToList();
            return dataList;
        }

        public Youtuber GetData(Predicate<Youtuber> pred, Comparison<Youtuber> comp = null, bool isShuffle = false)
        {
            List<Youtuber> l = FillData(pred, comp, 1, isShuffle);
            return l.Count > 0 ? l[0] : null;
        }

        public List<Youtuber> FillData(Predicate<Youtuber> pred, Comparison<Youtuber> comp = null, int limit = -1, bool isShuffle = false)
        {
            List<Youtuber> ret = new List<Youtuber>();
            if (pred != null)
            {
                Fill();
                if (limit == 1 && !isShuffle && comp == null)
                {
                    Youtuber o = dataList.Find(pred);
                    if (o != null) ret.Add(o);
                }
                else ret.AddRange(dataList.FindAll(pred));
            }
            else ret.AddRange(Fill());
            if (isShuffle) ret.Shuffle();
            else if (comp != null) ret.Sort(comp);
            if (limit > 0 && limit < ret.Count) ret.RemoveRange(limit, ret.Count - limit);
            return ret;
        }

        public Youtuber GetByLiving_With_Player(bool _living_with_player) => Fill().Find(o => o.living_with_player == _living_with_player);
        public Youtuber GetByRelation_Level(SocialRelationLevel _relation_level) => Fill().Find(o => o.relation_level == _relation_level);
        public List<Youtuber> FillByCan_Be_Collaborator(bool _can_be_collaborator) => Fill().FindAll(o => o.can_be_collaborator == _can_be_collaborator);

        // The character who represents a brand is the one whose profession is the brand's name.
        public Youtuber GetByBrand(Brand brand) => brand == null ? null : Fill().Find(o => o.profession == brand.brand_name);

        public SocialRelationLevel GetRelationLevel(YoutuberID id)
        {
            Youtuber o = GetByID(id);
            return o != null ? o.relation_level : SocialRelationLevel.Unknown;
        }

        public bool IsCollaborator(YoutuberID id)
        {
            Youtuber o = GetByID(id);
            return o != null && o.collaborator > 0;
        }

        // Who may move in: someone who can live with the player, close enough, while nobody else
        // lives there. Story characters take it as an order for the next day's house.
        InviteHomeResponse CheckMoveIn(Youtuber o, SocialRelationLevel required)
        {
            if (o == null || !o.can_live_with_player) return InviteHomeResponse.NotMe;
            Youtuber companion = GetByLiving_With_Player(true);
            if (companion == o) return InviteHomeResponse.AldreadyLivingWithMe;
            if (companion != null) return InviteHomeResponse.AlreadyLivingWithSomeone;
            return o.relation_level < required ? InviteHomeResponse.NotEnoughRelation : o.isStoryNPC ? InviteHomeResponse.OrderAccepted : InviteHomeResponse.Ok;
        }

        public InviteHomeResponse InviteHome(YoutuberID id)
        {
            Youtuber o = GetByID(id);
            InviteHomeResponse response = CheckMoveIn(o, DataManager.get.relations.minLevelInviteHome);
            if (response == InviteHomeResponse.Ok || response == InviteHomeResponse.OrderAccepted) o.living_with_player = true;
            return response;
        }

        public InviteHomeResponse MarryYoutuber(YoutuberID id)
        {
            Youtuber o = GetByID(id);
            if (o == null || !o.can_live_with_player) return InviteHomeResponse.NotMe;
            if (o.relation_level == SocialRelationLevel.Married) return InviteHomeResponse.AldreadyLivingWithMe;
            Youtuber companion = GetByLiving_With_Player(true);
            if (companion != null && companion != o) return InviteHomeResponse.AlreadyLivingWithSomeone;
            if (o.relation_level < SocialRelationLevel.Mate) return InviteHomeResponse.NotEnoughRelation;
            if (o.marital_status == MaritalStatus.Married) return InviteHomeResponse.NotMarry;
            o.ModifyRelationLevel(SocialRelationLevel.Married);
            o.marital_status = MaritalStatus.Married;
            o.living_with_player = true;
            return o.isStoryNPC ? InviteHomeResponse.OrderAccepted : InviteHomeResponse.Ok;
        }

        // The spouse moves out and goes back to being a mate.
        public void Divorce()
        {
            Youtuber o = GetByRelation_Level(SocialRelationLevel.Married);
            if (o == null) return;
            o.ModifyRelationLevel(SocialRelationLevel.Mate);
            o.marital_status = MaritalStatus.Single;
            o.living_with_player = false;
        }

        public void ProcessDailyNPC(int day, EDayOfWeek dayOfWeek)
        {
            foreach (Youtuber o in Fill())
                if (o.id != YoutuberID.you && db.YoutuberData.GetByYoutuber_Id(o.id) != null) o.ProcessDaily(day, dayOfWeek);
        }

        public YoutuberID PickRandomYoutuber(YoutuberID exclude)
        {
            List<Youtuber> candidates = Fill().FindAll(o => o.is_youtuber && o.id != exclude && o.id != YoutuberID.None && o.id != YoutuberID.Random);
            return candidates.Count > 0 ? candidates[UnityEngine.Random.Range(0, candidates.Count)].id : YoutuberID.None;
        }

        public string GetYoutuberName(YoutuberID id, int index)
        {
            if (id == YoutuberID.Random) return db.RandomNameGenerator.GetRandomNameIndex(GeneratedNameType.CharacterNameMale, 1, index);
            Youtuber o = GetByID(id);
            if (o == null) return string.Empty;
            return LocaleManager.getLiteral(!string.IsNullOrEmpty(o.name) ? o.name : o.initial_name);
        }
    }
}
