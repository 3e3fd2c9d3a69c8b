using System.Collections.Generic;
using System.Linq;
using MelroTia.UI;
using TMPro;
using MelroTia.Dialogues;
using UnityEngine;
using Xunit;
using static Play;

// Dialogues on the talking screen, from the start's graphs.
public class DialogueTests : BootFixture
{
    // Blair's meeting, talked through the talking screen: she asks for a coffee; the answer paying it runs its action (the money is
    // spent) while its conditions hold (no coffee paid before, a variable keeps it; money enough, else she asks again); asked again, she
    // remembers it and nothing is spent.
    [Fact]
    public void AnswerOnTheTalkingScreenRunsItsActionOnlyWhileItsConditionHolds()
    {
        Assert.Equal(0, Run(30));
        Travel(SceneType.Street_CityCenter); // where she spends her days
        StoryNPCController blair = NPCManager.get.GetStoryNPCByID(YoutuberID.Blair);
        Money(4); // too little for the coffee (5): refused, she asks again and the player leaves; nothing thanked, remembered or spent
        WalkUpTo(blair);
        List<string> Visit(params int[] answers)
        {
            Frames(1, () => Press(InputManager.inputs.Walking.Interact));
            RunUntil(() => UIManager.get.currentScreen is UITalking);
            Assert.Equal(LocaleManager.getLiteral(DataManager.get.db.Youtuber.GetByID(YoutuberID.Blair).name), Get<TextMeshProUGUI>(UIManager.get.currentScreen, "m_name").text);
            var lines = Talk(answers);
            Assert.Equal("GameStateIdle", State);
            return lines;
        }
        var refused = Visit(0, 1); // the coffee, then, asked again, bye
        Assert.Equal((false, 4f, 0), (refused.Contains(LocaleManager.getLiteral("_dialogue_blairmeet_thanks")), DataManager.get.money.GetMoney(), DataManager.get.db.Variable.GetVariable("BlairMeetCoffeePaid")));
        Money(5); // just enough
        float money = DataManager.get.money.GetMoney();
        var first = Visit(0);
        Assert.Contains(LocaleManager.getLiteral("_dialogue_blairmeet"), first);
        Assert.Contains(LocaleManager.getLiteral("_dialogue_blairmeet_thanks"), first);
        Assert.Equal(money - 5, DataManager.get.money.GetMoney());
        Assert.Equal(1, DataManager.get.db.Variable.GetVariable("BlairMeetCoffeePaid"));
        Assert.Contains(LocaleManager.getLiteral("_dialogue_blairmeet_already"), Visit(0));
        Assert.Equal(money - 5, DataManager.get.money.GetMoney());
        Assert.Equal(0, Boot.Exceptions);
    }

    static T Chat<T>(DialogueGraph graph, string key) where T : DialogueChat
    {
        T chat = graph.AddNode<T>();
        chat.Key = new LocaleKey { key = key };
        return chat;
    }

    // A money condition that spends the price when there is enough leads on through its true port: paying the last coins is no refusal.
    [Fact]
    public void MoneyConditionThatSpendsThePriceLeadsToThePaidBranch()
    {
        Assert.Equal(0, Run(1));
        DialogueGraph graph = ScriptableObject.CreateInstance<DialogueGraph>();
        graph.name = "TestPaidDialogue";
        DialogueEntry entry = graph.AddNode<DialogueEntry>();
        DialogueConditionMoney pay = graph.AddNode<DialogueConditionMoney>();
        Set(pay, "money", 5); Set(pay, "enoughMoney", true); Set(pay, "spendMoneyIfEnough", true);
        DialogueChatQuestion paid = Chat<DialogueChatQuestion>(graph, "_test_paid");
        DialogueChatQuestion refused = Chat<DialogueChatQuestion>(graph, "_test_refused");
        Link(entry, "_next", pay, "_previous");
        Link(pay, "_true", paid, "_previous");
        Link(pay, "_false", refused, "_previous");
        DataManager.get.money.SetMoney(5);

        graph.Restart();
        Assert.Equal(((IDialogueChat)paid, 0f), (Assert.Single(graph.AvailableChats), DataManager.get.money.GetMoney()));
    }

    [Fact]
    public void SavedStateResumesAfterTheSaveNodeUntilReset()
    {
        Assert.Equal(0, Run(1));
        DialogueGraph graph = ScriptableObject.CreateInstance<DialogueGraph>();
        graph.name = "TestSavedDialogue";
        DialogueEntry entry = graph.AddNode<DialogueEntry>();
        DialogueChatQuestion intro = Chat<DialogueChatQuestion>(graph, "_test_intro");
        DialogueActionSaveState save = graph.AddNode<DialogueActionSaveState>();
        DialogueChatQuestion later = Chat<DialogueChatQuestion>(graph, "_test_later");
        Link(entry, "_next", intro, "_previous");
        Link(intro, "_actions", save, "_previous");
        Link(save, "_next", later, "_previous");

        graph.Restart();
        Assert.Equal(new IDialogueChat[] { intro }, graph.AvailableChats);
        DialogueAction[] actions = graph.SelectOption(0);
        Assert.Equal(new DialogueAction[] { save }, actions);
        Assert.Empty(graph.AvailableChats);
        save.Execute();
        graph.EndDialogue();

        graph.Restart();
        Assert.Equal(new IDialogueChat[] { later }, graph.AvailableChats);

        graph.AddNode<DialogueActionResetSaveState>().Execute();
        graph.Restart();
        Assert.Equal(new IDialogueChat[] { intro }, graph.AvailableChats);
    }
}
