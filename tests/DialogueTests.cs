using System;
using System.Linq;
using MelroTia.Dialogues;
using UnityEngine;
using Xunit;
using static Play;

public class DialogueTests : IDisposable
{
    readonly DataManager data = LoadedGame.Start();

    public void Dispose() => LoadedGame.Stop();

    static T Chat<T>(DialogueGraph graph, string key) where T : DialogueChat
    {
        T chat = graph.AddNode<T>();
        chat.Key = new LocaleKey { key = key };
        return chat;
    }

    // Entry -> offer -> (pay | leave); pay -> "paid before?" on a DB variable -> spend money and thank, or say so.
    static DialogueGraph BuildShopDialogue(out DialogueActionSpendMoney spend)
    {
        DialogueGraph graph = ScriptableObject.CreateInstance<DialogueGraph>();
        graph.name = "TestShopDialogue";
        DialogueEntry entry = graph.AddNode<DialogueEntry>();
        DialogueChatQuestion offer = Chat<DialogueChatQuestion>(graph, "_test_offer");
        offer._sepeakerID = YoutuberID.Blair;
        DialogueChatAnswer pay = Chat<DialogueChatAnswer>(graph, "_test_pay");
        DialogueChatAnswer leave = Chat<DialogueChatAnswer>(graph, "_test_leave");
        DialogueGetGlobalVariable paidBefore = graph.AddNode<DialogueGetGlobalVariable>();
        paidBefore.globalVar = new GlobalVars();
        paidBefore.globalVar.Set("TestShopPaid");
        DialogueConditionNumeric gate = graph.AddNode<DialogueConditionNumeric>();
        gate.b = 1;
        spend = graph.AddNode<DialogueActionSpendMoney>();
        spend.amount = 100;
        DialogueChatQuestion thanks = Chat<DialogueChatQuestion>(graph, "_test_thanks");
        DialogueChatQuestion already = Chat<DialogueChatQuestion>(graph, "_test_already");

        Link(entry, "_next", offer, "_previous");
        Link(offer, "_next", pay, "_previous");
        Link(offer, "_next", leave, "_previous");
        Link(pay, "_next", gate, "_previous");
        Link(paidBefore, "value", gate, "a");
        Link(gate, "A_Less_Than_B", spend, "_previous");
        Link(gate, "A_Less_Than_B", thanks, "_previous");
        Link(gate, "A_Equals_B", already, "_previous");
        return graph;
    }

    [Fact]
    public void TalkingDataWalksFromEntryThroughQuestionConditionAndMoneyAction()
    {
        DialogueGraph graph = BuildShopDialogue(out DialogueActionSpendMoney spend);
        data.saveGame.money = 500;
        UITalkingData talking = ScriptableObject.CreateInstance<UITalkingData>();
        talking.DialogueGraph = graph;

        talking.StartDialogue();
        Assert.Equal(LocaleManager.getLiteral("_test_offer"), talking.Message);
        Assert.Equal(LocaleManager.getLiteral(data.db.Youtuber.GetByID(YoutuberID.Blair).name), talking.ChatName);
        Assert.Empty(talking.Answers);
        Assert.False(talking.HasFinished(0));

        Assert.Empty(talking.SelectStep(0));
        Assert.Equal(new[] { LocaleManager.getLiteral("_test_pay"), LocaleManager.getLiteral("_test_leave") }, talking.Answers.Select(a => a.Text));
        Assert.Equal("", talking.Message);

        DialogueAction[] actions = talking.SelectStep(0);
        Assert.Equal(new DialogueAction[] { spend }, actions);
        Assert.Equal(LocaleManager.getLiteral("_test_thanks"), talking.Message);
        Assert.Equal(500f, data.saveGame.money);
        foreach (DialogueAction action in actions) action.Execute();
        Assert.Equal(400f, data.saveGame.money);
        Assert.True(talking.HasFinished(0));

        // Once the variable says it was paid, the condition takes the other branch and no action comes.
        data.db.Variable.SetVariable("TestShopPaid", 1);
        talking.StartDialogue();
        talking.SelectStep(0);
        Assert.Empty(talking.SelectStep(0));
        Assert.Equal(LocaleManager.getLiteral("_test_already"), talking.Message);
        Assert.Equal(400f, data.saveGame.money);

        talking.EndDialogue();
        Assert.Empty(graph.AvailableChats);
    }

    [Fact]
    public void SavedStateResumesAfterTheSaveNodeUntilReset()
    {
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
