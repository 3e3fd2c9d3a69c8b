/*
 * Holds every game table as a named field and also in one ordered collection, and moves all of
 * them to and from a single text format. Init builds each table object, hands it this DAO and
 * registers it. Load walks a tab-separated text whose blocks each start with a ###Name line: the
 * next non-blank line becomes that table's column header and every later line becomes one of its
 * rows. FormatData writes the tables back in the same block format, optionally only those not
 * marked read-only, so its output can be passed to Load again. The thread culture is forced to
 * en-GB in each entry point so that numbers are read and written with the same decimal separator.
 */
using System;
using System.Globalization;
using System.Text;
using System.Threading;
using UnityEngine;

namespace DB
{
    /// <summary>
    /// Callers reach a table through its public field, while Load, Clean and FormatData reach it
    /// through the tables collection. Both must therefore refer to the same object, which Init
    /// ensures by assigning each field and adding it in the same step.
    /// </summary>
    public class DAO
    {
        /// <summary>
        /// Holds the tables in Init's registration order. That order fixes the order in which
        /// FormatData writes blocks and in which GetTableByName searches, so if two tables shared a
        /// name only the first registered would ever receive loaded rows.
        /// </summary>
        private TableCollection tables;

        /// <summary>
        /// La clase con la definición de los acheivements/estadisticas monitorizados, categoria estaticos
        /// </summary>
        public AchievementsDAO Achievements;

        /// <summary>
        /// La clase con la definición de los badges, categoria semi-estaticos
        /// </summary>
        public BadgesDAO Badges;

        /// <summary>
        /// La clase con la definición de los brands de videos, editable en runtime
        /// </summary>
        public BrandDAO Brand;

        /// <summary>
        /// La clase con la definición de las relaciones entre brands, categoria estáticos
        /// </summary>
        public BrandBalanceDAO BrandBalance;

        /// <summary>
        /// La clase con la definición de los challenges, incluye los parámetros base
        /// </summary>
        public ChallengeTypesDAO ChallengeTypes;

        /// <summary>
        /// La clase con la definición de la generación del canal, según la fama y followers
        /// </summary>
        public ChannelGenerationDAO ChannelGeneration;

        /// <summary>
        /// La clase con la definición de los clickbaits que hay, categoria estático
        /// </summary>
        public ClickbaitEffectsDAO ClickbaitEffects;

        /// <summary>
        /// La clase con la definición de las fases y etapas en la evolución de los ordenadores (con coste, ratio, etcetc), según la foto del nivel
        /// </summary>
        public ComputerStageDAO ComputerStage;

        /// <summary>
        /// La clase con la definición de los bailes
        /// </summary>
        public DancesDAO Dances;

        /// <summary>
        /// La clase con la definición de la Fama inicial de partida y como evoluciona según progresas
        /// </summary>
        public FameBalanceDAO FameBalance;

        /// <summary>
        /// La clase con la definición de en que influye la Fama a lo largo del juego
        /// </summary>
        public FameLevelDifficultyDAO FameLevelDifficulty;

        /// <summary>
        /// La clase con la definición de BASE para la recuperación del buffer de streaming
        /// </summary>
        public FameStreamingDAO FameStreaming;

        /// <summary>
        /// La clase con la definición de los followers, incluye los parámetros base
        /// </summary>
        public FollowersBalanceDAO FollowersBalance;

        /// <summary>
        /// La clase con la definición de variables generales del juego
        /// </summary>
        public GameBalanceDAO GameBalance;

        /// <summary>
        /// La clase con la definición de las Variables del juego, como multiplicadores y fraccionamiento de los objetivos
        /// </summary>
        public GoalsBalanceDAO GoalsBalance;

        /// <summary>
        /// La clase con la definición de los objetivos conseguibles que tiene un milestone
        /// </summary>
        public GoalsMilestonesDAO GoalsMilestones;

        /// <summary>
        /// Like every table field, it is assigned once in Init and registered in tables, so Load
        /// can fill it when a block header names it and FormatData can write it.
        /// </summary>
        public HackingEffectsGameBalanceDAO HackingEffectsGameBalance;

        /// <summary>
        /// La clase con la definición de los efectos de cada pieza de mobiliario sobre los parámetros de entrada, parámetros de control y parámetros de salida, en porcentaje
        /// </summary>
        public HomeSetupBonusesDAO HomeSetupBonuses;

        /// <summary>
        /// La clase con la definición de los efectos de cada pieza de mobiliario sobre los parámetros de entrada, parámetros de control y parámetros de salida, en porcentaje
        /// </summary>
        public HomeSetupGameBalanceDAO HomeSetupGameBalance;

        /// <summary>
        /// La clase con la definición de los item de las colecciones
        /// </summary>
        public ItemCollectionsDataDAO ItemCollectionsData;

        /// <summary>
        /// La clase con la definición de los items para recompensas y tienda, categoria semi-estáticos
        /// </summary>
        public ItemDataDAO ItemData;

        /// <summary>
        /// La clase con la definición de los sets de items
        /// </summary>
        public ItemSetsDAO ItemSets;

        /// <summary>
        /// La clase con el balance de misiones, categoria estático
        /// </summary>
        public MissionBalanceDAO MissionBalance;

        /// <summary>
        /// La clase con la definición del balance de la red de cc
        /// </summary>
        public NetworkCCBalanceDAO NetworkCCBalance;

        /// <summary>
        /// La clase con la definición de las habitaciones unlockables
        /// </summary>
        public NetworkRoomDAO NetworkRoom;

        /// <summary>
        /// La clase con la definición de las mejoras unlockables
        /// </summary>
        public NetworkUpgradeDAO NetworkUpgrade;

        /// <summary>
        /// La clase con la definición de cada nivel de las mejoras unlockables
        /// </summary>
        public NetworkUpgradeLevelDAO NetworkUpgradeLevel;

        /// <summary>
        /// La clase con la definición de las presencias
        /// </summary>
        public PresencesDAO Presences;

        /// <summary>
        /// La clase con la definición pool predefinido de nombres que se van sacando random
        /// </summary>
        public RandomNameGeneratorDAO RandomNameGenerator;

        /// <summary>
        /// La clase con la definición de reactions, balance y costes, categoria estático
        /// </summary>
        public ReactionEffectsDAO ReactionEffects;

        /// <summary>
        /// La clase con la definición del Record & Clips DECK
        /// </summary>
        public Record_ClipsDeckDAO Record_ClipsDeck;

        /// <summary>
        /// La clase con la definición de las escenas
        /// </summary>
        public SceneDAO Scene;

        /// <summary>
        /// La clase con la definición del puntuación ordenador
        /// </summary>
        public SetupScoreDAO SetupScore;

        /// <summary>
        /// La clase con la definición del balance de Skills, categoria estático
        /// </summary>
        public SkillsDAO Skills;

        /// <summary>
        /// La clase con la definición del balance de las relaciones sociales entre el personaje y otros
        /// </summary>
        public SocialInteractionsDAO SocialInteractions;

        /// <summary>
        /// La clase con la definición de las frases posibles por tipo de influence y coste
        /// </summary>
        public SocialRelationLevelsDAO SocialRelationLevels;

        /// <summary>
        /// Created and registered in Init with the other tables; it receives rows only from a ###
        /// block whose name equals this table's GetName value.
        /// </summary>
        public StreamingChatLogDAO StreamingChatLog;

        /// <summary>
        /// Registered in Init right after StreamingChatLog, so its block follows that one directly
        /// in FormatData output.
        /// </summary>
        public StreamingCommentFormulesDAO StreamingCommentFormules;

        /// <summary>
        /// La clase con la definición del streaming input patterns
        /// </summary>
        public StreammingInputPatternsDAO StreammingInputPatterns;

        /// <summary>
        /// La clase con la definición del balance de los engagement, incluye los parámetros base
        /// </summary>
        public SubscribersTierDAO SubscribersTier;

        /// <summary>
        /// La clase con la definición del balance de los engagement de los subs, incluye los parámetros base
        /// </summary>
        public SubsEngagementDAO SubsEngagement;

        /// <summary>
        /// La clase con la definición del balance de los trend, incluye los parámetros base
        /// </summary>
        public TrendDataDAO TrendData;

        /// <summary>
        /// La clase con la definición de los trends levels para la investigación
        /// </summary>
        public TrendInvestigationLevelsDAO TrendInvestigationLevels;

        /// <summary>
        /// La clase con la definición del puntuación de trends
        /// </summary>
        public TrendRatingDAO TrendRating;

        /// <summary>
        /// La clase con la definición del balance de las variaciones de trends, categoria estático
        /// </summary>
        public TrendVariationDataDAO TrendVariationData;

        /// <summary>
        /// La clase con la definición de la fórmula de satisfación, categoria estático
        /// </summary>
        public VideoClipBalanceDAO VideoClipBalance;

        /// <summary>
        /// La clase con la definición de los items de los videos
        /// </summary>
        public VideoEffectBalanceDAO VideoEffectBalance;

        /// <summary>
        /// Assigned in Init and replaced by a new object if Init runs again, so references taken
        /// earlier keep pointing at the old table.
        /// </summary>
        public VideoProgressionBalanceDAO VideoProgressionBalance;

        /// <summary>
        /// Filled only through Load; Clean reaches it through the tables collection, not through
        /// this field.
        /// </summary>
        public VideoTrendsBalanceDAO VideoTrendsBalance;

        /// <summary>
        /// La clase con la definición de las escenas del mapa total
        /// </summary>
        public WorldMapSceneDAO WorldMapScene;

        /// <summary>
        /// La clase con la definición de los spots de el mapa global
        /// </summary>
        public WorldMapSpotDAO WorldMapSpot;

        /// <summary>
        /// La clase con la definición del youtuber
        /// </summary>
        public YoutuberDAO Youtuber;

        /// <summary>
        /// La clase con la definición del balance de los niveles del protaginist, categoria estático
        /// </summary>
        public YoutuberLevelBalanceDAO YoutuberLevelBalance;

        /// <summary>
        /// La clase con la definición de la lista de sonidos del ordenador
        /// </summary>
        public AudioPlayablesDAO AudioPlayables;

        /// <summary>
        /// La clase con la definición de los trafficos de todas las marcas
        /// </summary>
        public BrandProgressDAO BrandProgress;

        /// <summary>
        /// La clase con la definición del canal
        /// </summary>
        public ChannelDAO Channel;

        /// <summary>
        /// La clase con la definición de dos talentos
        /// </summary>
        public CityTalentsDAO CityTalents;

        /// <summary>
        /// La clase con la definición del CollectionInventory
        /// </summary>
        public CollectionsInventoryDAO CollectionsInventory;

        /// <summary>
        /// La clase con la definición de los badges que tienes activo
        /// </summary>
        public CurrentBadgesDAO CurrentBadges;

        /// <summary>
        /// La clase con la definición de los retos propuestos semanalmente
        /// </summary>
        public CurrentChallengesDAO CurrentChallenges;

        /// <summary>
        /// La clase con la definición de DailyOrders
        /// </summary>
        public DailyOrdersDAO DailyOrders;

        /// <summary>
        /// La clase con la definición de cuales han sido unlocked
        /// </summary>
        public DancesUnlockedDAO DancesUnlocked;

        /// <summary>
        /// La clase con la definición de cada día, cuales han pasado y cuando
        /// </summary>
        public DaysFrameHappnsDAO DaysFrameHappns;

        /// <summary>
        /// Registered in Init among the tables created after AudioPlayables; whether
        /// FormatData(true) writes it depends only on its IsReadOnly result, not on its position.
        /// </summary>
        public DroneFeatureUnlockedDAO DroneFeatureUnlocked;

        /// <summary>
        /// La clase con la definición de los fountains
        /// </summary>
        public FountainAmountDAO FountainAmount;

        /// <summary>
        /// La clase con la definición de glitch streamers
        /// </summary>
        public GlitchStreamersDAO GlitchStreamers;

        /// <summary>
        /// La clase con la definición de GoalsMilestonesUnlocked
        /// </summary>
        public GoalsMilestonesUnlockedDAO GoalsMilestonesUnlocked;

        /// <summary>
        /// La clase con la definición de todos los items que tiene en el inventario de una forma compacta y sin repetición
        /// </summary>
        public InventoryDAO Inventory;

        /// <summary>
        /// La clase con la definición de los items que estan en descuentos
        /// </summary>
        public ItemDiscountsDAO ItemDiscounts;

        /// <summary>
        /// La clase con la definición de la data dynamica de los items del jugador (rareza?)
        /// </summary>
        public ItemDynamicDataDAO ItemDynamicData;

        /// <summary>
        /// La clase con la definición de itemsets que tiene el JUGADOR
        /// </summary>
        public ItemSetsUnlockedDAO ItemSetsUnlocked;

        /// <summary>
        /// La clase con la definición de los items que se han usado para las estadisticas
        /// </summary>
        public ItemUseDataDAO ItemUseData;

        /// <summary>
        /// La clase con la definición del estado de las misiones
        /// </summary>
        public MissionStateDAO MissionState;

        /// <summary>
        /// La clase con la definición del estado de las variables de las misiones
        /// </summary>
        public MissionStateParamsDAO MissionStateParams;

        /// <summary>
        /// La clase con la definición de las redes de cc que tiene el JUGADOR unlockeadas
        /// </summary>
        public NetworkRoomUnlockedDAO NetworkRoomUnlocked;

        /// <summary>
        /// La clase con la definición de las redes de cc que tiene el JUGADOR unlockeadas
        /// </summary>
        public NetworkUpgradeUnlockedDAO NetworkUpgradeUnlocked;

        /// <summary>
        /// La clase con la definición del TOP de videos del usuario
        /// </summary>
        public NetworkVideoDAO NetworkVideo;

        /// <summary>
        /// La clase con la definición de las notificaciones
        /// </summary>
        public NotificationDAO Notification;

        /// <summary>
        /// La clase con la definición de la presencia actual del jugador
        /// </summary>
        public PresencesDataDAO PresencesData;

        /// <summary>
        /// La clase con la definición de todos los items que tiene en el inventario comprados y sin repetición
        /// </summary>
        public PurchasedItemsDAO PurchasedItems;

        /// <summary>
        /// La clase con la definición de qué reactiosn estan unlocked
        /// </summary>
        public ReactionUnlockedDAO ReactionUnlocked;

        /// <summary>
        /// La clase con la definición de todos los items que tiene en el inventario leidos y sin repetición
        /// </summary>
        public ReadItemsDAO ReadItems;

        /// <summary>
        /// La clase con la definición del DAO
        /// </summary>
        public SaveGameDAO SaveGame;

        /// <summary>
        /// La clase con la definición de la energia del video actual y de errores
        /// </summary>
        public SaveGameEnergyDAO SaveGameEnergy;

        /// <summary>
        /// La clase con la definición de las discovery screeplays
        /// </summary>
        public ScreenplayDiscoveryDAO ScreenplayDiscovery;

        /// <summary>
        /// La clase con la definición los skills del JUGADOR
        /// </summary>
        public SkillsDataDAO SkillsData;

        /// <summary>
        /// La clase con la definición de la Store, estructura de las recompensas y los cosmeticos posibles con un precio
        /// </summary>
        public StoreItemsDAO StoreItems;

        /// <summary>
        /// La clase con la definición del estado de las investigaciones en curso
        /// </summary>
        public TrendInvestigationDAO TrendInvestigation;

        /// <summary>
        /// La clase con la definición del estado de las variaciones de los trends usados en los video
        /// </summary>
        public TrendVariationDAO TrendVariation;

        /// <summary>
        /// La clase con la definición del DAO
        /// </summary>
        public UITrackingDAO UITracking;

        /// <summary>
        /// La clase con la definición de qué items ha sido unlocked
        /// </summary>
        public UnlockedItemsDAO UnlockedItems;

        /// <summary>
        /// La clase con la definición de los followers del YouSocial
        /// </summary>
        public USocialFollowerDAO USocialFollower;

        /// <summary>
        /// La clase con la definición de los posteos del YouSocial
        /// </summary>
        public USocialPostDBDAO USocialPostDB;

        /// <summary>
        /// La clase con la definición de los trends del YouSocial
        /// </summary>
        public USocialTrendDAO USocialTrend;

        /// <summary>
        /// La clase con la definición de las variables del jugador
        /// </summary>
        public VariableDAO Variable;

        /// <summary>
        /// La clase con la definición del DAO
        /// </summary>
        public VariableStringDAO VariableString;

        /// <summary>
        /// La clase con la definición del DAO
        /// </summary>
        public VideoDAO Video;

        /// <summary>
        /// La clase con la definición del video Clip
        /// </summary>
        public VideoClipDAO VideoClip;

        /// <summary>
        /// La clase con la definición todos los efectos que les has asignado a cada video
        /// </summary>
        public VideoEffectPurchaseDAO VideoEffectPurchase;

        /// <summary>
        /// La clase con la definición de lo que falta por gravar en el video
        /// </summary>
        public VideoItemDAO VideoItem;

        /// <summary>
        /// La clase con la definición del DAO
        /// </summary>
        public VideoTrendDAO VideoTrend;

        /// <summary>
        /// La clase con la definición del clima en esta estación
        /// </summary>
        public WeatherSeasonDAO WeatherSeason;

        /// <summary>
        /// La clase con la definición planes para la configuración de los workbenches y sus tiers, categoria estática
        /// </summary>
        public WorkbenchConfigDAO WorkbenchConfig;

        /// <summary>
        /// La clase con la definición del las tiers de los workbenches
        /// </summary>
        public WorkbenchesTiersDAO WorkbenchesTiers;

        /// <summary>
        /// La clase con la definición de los tiers de los spots jugados y el tier desbloqueado
        /// </summary>
        public WorldMapDataDAO WorldMapData;

        /// <summary>
        /// La clase con la definición del body del youtuber
        /// </summary>
        public YoutuberBodyDAO YoutuberBody;

        /// <summary>
        /// La clase con la definición del Data Youtuber
        /// </summary>
        public YoutuberDataDAO YoutuberData;

        /// <summary>
        /// La clase con la definición de las escenas del DataYoutuber
        /// </summary>
        public YoutuberHeartSceneDAO YoutuberHeartScene;

        /// <summary>
        /// La clase con la definición del protaginist gift
        /// </summary>
        public YoutubersGiftDAO YoutubersGift;

        /// <summary>
        /// La clase con la definición del estado de las relaciones sociales entre el personaje y otros
        /// </summary>
        public YoutuberSocialInteractionsDAO YoutuberSocialInteractions;

        /// <summary>
        /// Builds all table objects at once, so a new DAO holds every table but no rows until Load
        /// is called; DAOLoader then loads the static data first and the dynamic or saved data
        /// second into the same instance.
        /// </summary>
        public DAO()
        {
            // Culture is a per-thread setting, so this affects everything that runs later on the
            // calling thread, not just this object. With en-GB the decimal separator is a point,
            // matching the numbers in the data text.
            Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("en-GB");
            // Without this call every table field and the collection stay null, and Load, Clean
            // and FormatData would throw on first use.
            Init();
        }

        /// <summary>
        /// Calls Clean on every registered table in registration order. The table objects and
        /// fields are not replaced, so the same DAO can be filled again with Load afterwards.
        /// </summary>
        public void Clean()
        {
            // Iterates the collection, not the public fields, so only tables that Init added are
            // cleaned.
            foreach (IDAOTable table in tables)
            {
                table.Clean();
            }
        }

        /// <summary>
        /// Parses text made of blocks: a ###Name line, one header line of tab-separated column
        /// names, then one row per line. Blocks may come in any order and blank lines are ignored.
        /// Load never clears a table first, so each call adds to what earlier calls loaded; this is
        /// how DAOLoader layers player data over static data. Example: the lines '###Achievements',
        /// then 'id&lt;TAB&gt;Events&lt;TAB&gt;LessIsBetter', then one row send that row to the
        /// table whose name is Achievements.
        /// </summary>
        public void Load(string data)
        {
            // Repeated here because Load may run on a thread other than the one that built the
            // DAO, and rows must be parsed into numbers under en-GB.
            Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("en-GB");

            // The table receiving the current block. It is null before the first ### line and
            // after a block name that matches no table; in both cases the lines that follow are
            // dropped.
            IDAOTable currentTable = null;
            string tableName = null;
            // Splitting on \n alone leaves a trailing \r on CRLF line ends, which the Trim below
            // removes. An empty input yields one empty line, so nothing is loaded.
            string[] lines = data.Split("\n".ToCharArray());
            // Column count of the current block's header, as returned by FillTranslator. It is
            // passed to every row as the minimum number of fields that row must have.
            int posTraductor = 0;
            int currentLine = 0;
            // Shared by all blocks and rewritten by each header through FillTranslator. Entry k
            // holds the column position of the record's k-th field, or -1 when that column is
            // absent. Its fixed size of 100 is the most fields a record type can map.
            int[] traductor = new int[100]; //mazimum 100 columns de momento.
            // True right after a ### line, meaning the next non-blank line is the column header
            // rather than a row.
            bool columnLoaded = false;
            // Only line-break characters are trimmed, so tabs at either end survive and empty
            // leading or trailing fields keep their positions.
            char[] trimChars = { '\n', '\r' };

            for (currentLine = 0; currentLine < lines.Length; currentLine++)
            {
                string campos = lines[currentLine].Trim(trimChars);
                // A ### prefix starts a new block wherever it appears, even in the middle of
                // another table's rows.
                if (campos.StartsWith("###"))
                {
                    //New table
                    //Then close the last one
                    if (currentTable != null)
                    {
                        // The previous table is told its rows are complete before the next block
                        // begins; what it does at that point is up to the table.
                        currentTable.FinishLoad();
                        currentTable = null;
                        tableName = null;
                    }
                    //ahora comprobamos cual es
                    tableName = campos.Substring(3);
                    // Exact match on the text after the ### marker: '###Achievements' gives the
                    // name Achievements. A null result means every line up to the next ### line is
                    // skipped.
                    currentTable = GetTableByName(tableName);
                    // Set even when no table matched, which has no effect: lines are skipped until
                    // the next ### line sets the flag again.
                    columnLoaded = true;
                }
                else if (currentTable != null && !string.IsNullOrEmpty(campos))
                {
                    // Blank lines never reach this point, so a blank line between ###Name and the
                    // header does not cause the header to be read as a row.
                    if (!columnLoaded)
                    {
                        //everything that is not a new table will be considered as a row
                        if (currentTable != null)
                        {
                            // posTraductor comes from this block's header. A row with fewer
                            // tab-separated fields than the header is left for the record's
                            // ParseData to reject.
                            currentTable.AddParseData(campos, traductor, posTraductor);
                        }
                    }
                    else
                    {
                        //obtenemos las columnas.
                        if (currentTable != null)
                        {
                            // Rebuilds the translator for this block's column order, so a block
                            // may list its columns in any order or omit some.
                            posTraductor = currentTable.FillTranslator(campos, traductor);
                        }
                    }
                    // After the first non-blank line of a block, every further line is treated as
                    // a row.
                    columnLoaded = false;
                }
            }
            if (currentTable != null)
            {
                currentTable.FinishLoad();
            }
        }

        //formatea todos los datos en una cadena
        public string FormatData(bool onlyDynamic)
        {
            // Same en-GB setting as in Load, so floats are written with the decimal point that
            // Load parses.
            Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("en-GB");

            StringBuilder sb = new StringBuilder();
            // Blocks come out in registration order from Init; Load does not depend on that order
            // because each block names its own table.
            for (int i = 0; i < tables.Count; i++)
            {
                // Equivalent to !onlyDynamic || !IsReadOnly(). With onlyDynamic false every table
                // is written; with true only tables whose read-only flag is false are written,
                // which is what DAOLoader puts in a save.
                if ((onlyDynamic && !tables[i].IsReadOnly()) || !onlyDynamic)
                {
                    // Each table writes its own ### block ending in a blank line, so simply
                    // concatenating the blocks gives text that Load can split again.
                    sb.Append(tables[i].FormatData());
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Linear search in registration order that returns the first table whose GetName equals
        /// the given name, or null for an unknown name, which Load treats as a block to skip.
        /// </summary>
        IDAOTable GetTableByName(string tablename)
        {
            for (int i = 0; i < tables.Count; i++)
            {
                // String equality is ordinal and case-sensitive, so '###achievements' would not
                // match a table named Achievements and its rows would be dropped.
                if (tables[i].GetName() == tablename)
                    return tables[i];
            }
            return null;
        }

        /// <summary>
        /// Creates every table, gives each one a reference to this DAO and registers it. Calling it
        /// again replaces all tables and fields with new objects, so anything loaded before can no
        /// longer be reached through this DAO.
        /// </summary>
        public void Init()
        {
            // Created first so that every Add below has a collection to go into.
            tables = new TableCollection();
            // Each table is constructed before it is added. A constructor that reads a sibling
            // table through the DAO it receives finds null in every field assigned further down
            // this method.
            Achievements = new AchievementsDAO(this);
            // Registered first, so its block is written first by FormatData and it is checked
            // first by GetTableByName.
            tables.Add(Achievements);
            Badges = new BadgesDAO(this);
            tables.Add(Badges);
            Brand = new BrandDAO(this);
            tables.Add(Brand);
            BrandBalance = new BrandBalanceDAO(this);
            tables.Add(BrandBalance);
            ChallengeTypes = new ChallengeTypesDAO(this);
            tables.Add(ChallengeTypes);
            ChannelGeneration = new ChannelGenerationDAO(this);
            tables.Add(ChannelGeneration);
            ClickbaitEffects = new ClickbaitEffectsDAO(this);
            tables.Add(ClickbaitEffects);
            ComputerStage = new ComputerStageDAO(this);
            tables.Add(ComputerStage);
            Dances = new DancesDAO(this);
            tables.Add(Dances);
            FameBalance = new FameBalanceDAO(this);
            tables.Add(FameBalance);
            FameLevelDifficulty = new FameLevelDifficultyDAO(this);
            tables.Add(FameLevelDifficulty);
            FameStreaming = new FameStreamingDAO(this);
            tables.Add(FameStreaming);
            FollowersBalance = new FollowersBalanceDAO(this);
            tables.Add(FollowersBalance);
            GameBalance = new GameBalanceDAO(this);
            tables.Add(GameBalance);
            GoalsBalance = new GoalsBalanceDAO(this);
            tables.Add(GoalsBalance);
            GoalsMilestones = new GoalsMilestonesDAO(this);
            tables.Add(GoalsMilestones);
            HackingEffectsGameBalance = new HackingEffectsGameBalanceDAO(this);
            tables.Add(HackingEffectsGameBalance);
            HomeSetupBonuses = new HomeSetupBonusesDAO(this);
            tables.Add(HomeSetupBonuses);
            HomeSetupGameBalance = new HomeSetupGameBalanceDAO(this);
            tables.Add(HomeSetupGameBalance);
            ItemCollectionsData = new ItemCollectionsDataDAO(this);
            tables.Add(ItemCollectionsData);
            ItemData = new ItemDataDAO(this);
            tables.Add(ItemData);
            ItemSets = new ItemSetsDAO(this);
            tables.Add(ItemSets);
            MissionBalance = new MissionBalanceDAO(this);
            tables.Add(MissionBalance);
            NetworkCCBalance = new NetworkCCBalanceDAO(this);
            tables.Add(NetworkCCBalance);
            NetworkRoom = new NetworkRoomDAO(this);
            tables.Add(NetworkRoom);
            NetworkUpgrade = new NetworkUpgradeDAO(this);
            tables.Add(NetworkUpgrade);
            NetworkUpgradeLevel = new NetworkUpgradeLevelDAO(this);
            tables.Add(NetworkUpgradeLevel);
            Presences = new PresencesDAO(this);
            tables.Add(Presences);
            RandomNameGenerator = new RandomNameGeneratorDAO(this);
            tables.Add(RandomNameGenerator);
            ReactionEffects = new ReactionEffectsDAO(this);
            tables.Add(ReactionEffects);
            Record_ClipsDeck = new Record_ClipsDeckDAO(this);
            tables.Add(Record_ClipsDeck);
            Scene = new SceneDAO(this);
            tables.Add(Scene);
            SetupScore = new SetupScoreDAO(this);
            tables.Add(SetupScore);
            Skills = new SkillsDAO(this);
            tables.Add(Skills);
            SocialInteractions = new SocialInteractionsDAO(this);
            tables.Add(SocialInteractions);
            SocialRelationLevels = new SocialRelationLevelsDAO(this);
            tables.Add(SocialRelationLevels);
            StreamingChatLog = new StreamingChatLogDAO(this);
            tables.Add(StreamingChatLog);
            StreamingCommentFormules = new StreamingCommentFormulesDAO(this);
            tables.Add(StreamingCommentFormules);
            StreammingInputPatterns = new StreammingInputPatternsDAO(this);
            tables.Add(StreammingInputPatterns);
            SubscribersTier = new SubscribersTierDAO(this);
            tables.Add(SubscribersTier);
            SubsEngagement = new SubsEngagementDAO(this);
            tables.Add(SubsEngagement);
            TrendData = new TrendDataDAO(this);
            tables.Add(TrendData);
            TrendInvestigationLevels = new TrendInvestigationLevelsDAO(this);
            tables.Add(TrendInvestigationLevels);
            TrendRating = new TrendRatingDAO(this);
            tables.Add(TrendRating);
            TrendVariationData = new TrendVariationDataDAO(this);
            tables.Add(TrendVariationData);
            VideoClipBalance = new VideoClipBalanceDAO(this);
            tables.Add(VideoClipBalance);
            VideoEffectBalance = new VideoEffectBalanceDAO(this);
            tables.Add(VideoEffectBalance);
            VideoProgressionBalance = new VideoProgressionBalanceDAO(this);
            tables.Add(VideoProgressionBalance);
            VideoTrendsBalance = new VideoTrendsBalanceDAO(this);
            tables.Add(VideoTrendsBalance);
            WorldMapScene = new WorldMapSceneDAO(this);
            tables.Add(WorldMapScene);
            WorldMapSpot = new WorldMapSpotDAO(this);
            tables.Add(WorldMapSpot);
            Youtuber = new YoutuberDAO(this);
            tables.Add(Youtuber);
            YoutuberLevelBalance = new YoutuberLevelBalanceDAO(this);
            tables.Add(YoutuberLevelBalance);
            // Registration order simply continues here. FormatData(true) chooses among all tables
            // by IsReadOnly alone, never by where they sit in this list.
            AudioPlayables = new AudioPlayablesDAO(this);
            tables.Add(AudioPlayables);
            BrandProgress = new BrandProgressDAO(this);
            tables.Add(BrandProgress);
            Channel = new ChannelDAO(this);
            tables.Add(Channel);
            CityTalents = new CityTalentsDAO(this);
            tables.Add(CityTalents);
            CollectionsInventory = new CollectionsInventoryDAO(this);
            tables.Add(CollectionsInventory);
            CurrentBadges = new CurrentBadgesDAO(this);
            tables.Add(CurrentBadges);
            CurrentChallenges = new CurrentChallengesDAO(this);
            tables.Add(CurrentChallenges);
            DailyOrders = new DailyOrdersDAO(this);
            tables.Add(DailyOrders);
            DancesUnlocked = new DancesUnlockedDAO(this);
            tables.Add(DancesUnlocked);
            DaysFrameHappns = new DaysFrameHappnsDAO(this);
            tables.Add(DaysFrameHappns);
            DroneFeatureUnlocked = new DroneFeatureUnlockedDAO(this);
            tables.Add(DroneFeatureUnlocked);
            FountainAmount = new FountainAmountDAO(this);
            tables.Add(FountainAmount);
            GlitchStreamers = new GlitchStreamersDAO(this);
            tables.Add(GlitchStreamers);
            GoalsMilestonesUnlocked = new GoalsMilestonesUnlockedDAO(this);
            tables.Add(GoalsMilestonesUnlocked);
            Inventory = new InventoryDAO(this);
            tables.Add(Inventory);
            ItemDiscounts = new ItemDiscountsDAO(this);
            tables.Add(ItemDiscounts);
            ItemDynamicData = new ItemDynamicDataDAO(this);
            tables.Add(ItemDynamicData);
            ItemSetsUnlocked = new ItemSetsUnlockedDAO(this);
            tables.Add(ItemSetsUnlocked);
            ItemUseData = new ItemUseDataDAO(this);
            tables.Add(ItemUseData);
            MissionState = new MissionStateDAO(this);
            tables.Add(MissionState);
            MissionStateParams = new MissionStateParamsDAO(this);
            tables.Add(MissionStateParams);
            NetworkRoomUnlocked = new NetworkRoomUnlockedDAO(this);
            tables.Add(NetworkRoomUnlocked);
            NetworkUpgradeUnlocked = new NetworkUpgradeUnlockedDAO(this);
            tables.Add(NetworkUpgradeUnlocked);
            NetworkVideo = new NetworkVideoDAO(this);
            tables.Add(NetworkVideo);
            Notification = new NotificationDAO(this);
            tables.Add(Notification);
            PresencesData = new PresencesDataDAO(this);
            tables.Add(PresencesData);
            PurchasedItems = new PurchasedItemsDAO(this);
            tables.Add(PurchasedItems);
            ReactionUnlocked = new ReactionUnlockedDAO(this);
            tables.Add(ReactionUnlocked);
            ReadItems = new ReadItemsDAO(this);
            tables.Add(ReadItems);
            SaveGame = new SaveGameDAO(this);
            tables.Add(SaveGame);
            SaveGameEnergy = new SaveGameEnergyDAO(this);
            tables.Add(SaveGameEnergy);
            ScreenplayDiscovery = new ScreenplayDiscoveryDAO(this);
            tables.Add(ScreenplayDiscovery);
            SkillsData = new SkillsDataDAO(this);
            tables.Add(SkillsData);
            StoreItems = new StoreItemsDAO(this);
            tables.Add(StoreItems);
            TrendInvestigation = new TrendInvestigationDAO(this);
            tables.Add(TrendInvestigation);
            TrendVariation = new TrendVariationDAO(this);
            tables.Add(TrendVariation);
            UITracking = new UITrackingDAO(this);
            tables.Add(UITracking);
            UnlockedItems = new UnlockedItemsDAO(this);
            tables.Add(UnlockedItems);
            USocialFollower = new USocialFollowerDAO(this);
            tables.Add(USocialFollower);
            USocialPostDB = new USocialPostDBDAO(this);
            tables.Add(USocialPostDB);
            USocialTrend = new USocialTrendDAO(this);
            tables.Add(USocialTrend);
            Variable = new VariableDAO(this);
            tables.Add(Variable);
            VariableString = new VariableStringDAO(this);
            tables.Add(VariableString);
            Video = new VideoDAO(this);
            tables.Add(Video);
            VideoClip = new VideoClipDAO(this);
            tables.Add(VideoClip);
            VideoEffectPurchase = new VideoEffectPurchaseDAO(this);
            tables.Add(VideoEffectPurchase);
            VideoItem = new VideoItemDAO(this);
            tables.Add(VideoItem);
            VideoTrend = new VideoTrendDAO(this);
            tables.Add(VideoTrend);
            WeatherSeason = new WeatherSeasonDAO(this);
            tables.Add(WeatherSeason);
            WorkbenchConfig = new WorkbenchConfigDAO(this);
            tables.Add(WorkbenchConfig);
            WorkbenchesTiers = new WorkbenchesTiersDAO(this);
            tables.Add(WorkbenchesTiers);
            WorldMapData = new WorldMapDataDAO(this);
            tables.Add(WorldMapData);
            YoutuberBody = new YoutuberBodyDAO(this);
            tables.Add(YoutuberBody);
            YoutuberData = new YoutuberDataDAO(this);
            tables.Add(YoutuberData);
            YoutuberHeartScene = new YoutuberHeartSceneDAO(this);
            tables.Add(YoutuberHeartScene);
            YoutubersGift = new YoutubersGiftDAO(this);
            tables.Add(YoutubersGift);
            YoutuberSocialInteractions = new YoutuberSocialInteractionsDAO(this);
            // Registered last, so its block ends FormatData's output.
            tables.Add(YoutuberSocialInteractions);
        }
    }
}
