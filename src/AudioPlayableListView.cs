/*
 * Offers a paged dialogue menu of songs from an audio list and plays the one the player picks. A
 * song qualifies when it has no database entry, when it is unlocked, or when ignoreLockeds is set.
 * InitImpl hides the object unless the data manager and its audio table exist and at least two
 * songs qualify. ShowMusicsOptions resets paging, then ShowNextMusicsOptions builds up to five
 * song answers plus either a next answer or a cancel answer. Choosing a song adds its trend, sets
 * it as the current music and returns to the idle state.
 */
using System.Collections.Generic;

public class AudioPlayableListView : NorsatixInitializer
{
    [UnityEngine.SerializeField] private AudiosListScriptable audioList;
    [UnityEngine.SerializeField] LocaleKey npcName;
    [UnityEngine.SerializeField] LocaleKey startMessage;
    [UnityEngine.SerializeField] YoutuberID speakerID;
    [UnityEngine.SerializeField] bool ignoreLockeds;

    /// <summary>
    /// Each page also gets one extra next or cancel answer, so up to six answers show at once.
    /// </summary>
    private const int MAX_SONGS_PER_PAGE = 5;

    /// <summary>
    /// Start of the next page in the filtered song list; ShowNextMusicsOptions advances it past the
    /// songs it just listed.
    /// </summary>
    int currentIndex = 0;

    protected override void InitImpl()
    {
        if (ManagerSingleton<DataManager>.get == null || ManagerSingleton<DataManager>.get.db.AudioPlayables == null || !HasUnlockedSongs())
        {
            gameObject.SetActive(false);
            return;
        }
    }

    bool HasUnlockedSongs()
    {
        int songs = 0;
        for (int i = 0; i < audioList.audios.Count; i++)
        {
            if (ManagerSingleton<DataManager>.get != null)
            {
                DB.AudioPlayables ap = ManagerSingleton<DataManager>.get.db.AudioPlayables.GetByID(audioList.audios[i].name);
                if (ap == null)
                    songs++;
                else if (ap.unlocked || ignoreLockeds)
                {
                    songs++;
                }
            }
        }
        // Exactly one qualifying song hides the object as well, since the check needs more than
        // one.
        return songs > 1;
    }

    public void ShowMusicsOptions()
    {
        currentIndex = 0;
        ShowNextMusicsOptions();
    }

    void ShowNextMusicsOptions()
    {
        // Get Allowed musics
        List<NamedAudio> namedAudio = null;
        // With no audio list assigned, nothing is shown and the game state is left unchanged.
        if (audioList != null)
        {
            namedAudio = new List<NamedAudio>();
            for (int i = 0; i < audioList.audios.Count; i++)
            {
                if (ManagerSingleton<DataManager>.get != null)
                {
                    DB.AudioPlayables ap = ManagerSingleton<DataManager>.get.db.AudioPlayables.GetByID(audioList.audios[i].name);
                    if (ap == null)
                        namedAudio.Add(audioList.audios[i]);
                    else if (ap.unlocked || ignoreLockeds)
                    {
                        namedAudio.Add(audioList.audios[i]);
                    }
                }
            }

            // Prepare list of 5 (or less) options with the rest of songs
            List<Answer> answers = new List<Answer>();
            // Example with 12 qualifying songs: the pages list songs 0-4, then 5-9, then 10-11,
            // and currentIndex becomes 5, 10 and 12; the third page gets cancel instead of next.
            for (int i = currentIndex; i < namedAudio.Count && answers.Count < MAX_SONGS_PER_PAGE; i++)
            {
                // A per-iteration copy is needed because the lambda would otherwise see the loop
                // variable's final value.
                int auxIndex = i;
                Answer tmp = new Answer
                {
                    Text = namedAudio[i].name
                };
                tmp.OnAction += () => { OnSelectedAudio(namedAudio[auxIndex]); };
                answers.Add(tmp);
                currentIndex = i;
            }
            currentIndex++;

            // Add an option to go to the next songs if any are left, otherwise an option to cancel
            if (currentIndex < namedAudio.Count)
            {
                Answer next = new Answer()
                {
                    Text = LocaleManager.getLiteral("_ui_shortcuts_next_songs")
                };
                next.OnAction += ShowNextMusicsOptions;
                answers.Add(next);
            }
            else
            {
                Answer cancel = new Answer()
                {
                    Text = LocaleManager.getLiteral("_ui_shortcuts_cancel")
                };
                cancel.OnAction += OnCancelAudioListView;
                answers.Add(cancel);
            }

            // When a dialogue is already open, for example after choosing next, only its answers
            // are replaced; otherwise a new dialogue is set up with the speaker's name, start
            // message and icon.
            if (ManagerSingleton<GameStateManager>.get.currentState.name.CompareTo("GameStateUIDialogue") == 0)
            {
                (ManagerSingleton<UIManager>.get.currentScreen as MelroTia.UI.UITalking).ForceNewAnswers(answers);
            }
            else
            {
                ManagerSingleton<GameStateManager>.get.GetGameState<GameStateDialogue>("GameStateUIDialogue").Initialize(npcName.locale, startMessage.locale, ManagerSingleton<IconsManager>.get.GetYoutuberIcon(speakerID, null), answers.ToArray());
                ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateUIDialogue");
            }
        }
    }

    void OnCancelAudioListView()
    {
        ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
    }

    void OnSelectedAudio(NamedAudio namedAudio)
    {
        // Songs tagged with no trend do not add a daily trend.
        if (namedAudio.trend != TrendName.None)
        {
            ManagerSingleton<DataManager>.get.trends.AddDailyTrend(namedAudio.trend);
        }

        if (ManagerSingleton<SoundManager>.get != null)
        {
            ManagerSingleton<SoundManager>.get.SetCurrentMusic(namedAudio, false, true);
        }

        ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
    }
}
