// Scene 0 "Init": the SDK start, the age gate (picker, arrows, Accept) and the consent panel.
using Picker;
using TabTale.Plugins.PSDK;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Start
{
    /// <summary>
    /// The picker lists 0 to this age inclusive, which is 100 items.
    /// </summary>
    const int OldestAgeInPicker = 99;

    static void BuildInitScene()
    {
        // InitFirstScene receives the panels, picker and Accept button at the end, once all of
        // them exist.
        InitFirstScene init = B.New<InitFirstScene>("InitFirstScene");
        B.New<MobileQualitySettings>("MobileQualitySettings");
        // Placed in the first scene as the plugin expects; the age gate, not the download, moves on to scene 1.
        B.New<PsdkDownloadObbOnFirstScene>("PsdkDownloadObb").ShouldMoveToSecondScene = false;

        GameObject ui = B.Go("Canvas");

        // Both the age gate and the consent panel start inactive; neither is visible until
        // something activates it.
        GameObject coppa = B.Inactive(B.Go("CoppaMenu", ui));
        B.Text("LabelAge", coppa.transform, "How old are you?");
        MassivePickerScrollRect picker = B.New<MassivePickerScrollRect>("AgePicker", coppa);
        GameObject content = B.Go("Content", picker.gameObject);
        picker.content = (RectTransform)content.transform;
        // The items are named "Age0" to "Age99", and item 0 shows "-" rather than a number.
        for (int age = 0; age <= OldestAgeInPicker; age++)
        {
            GameObject item = B.Go("Age" + age, content);
            item.AddComponent<Text>().text = age == 0 ? "-" : age.ToString();
            item.AddComponent<CoppaZoomStringItem>();
        }
        // Each change of the picker's selection calls OnChangedAge.
        picker.onSelectionChanged.AddPersistentListener(new UnityAction(init.OnChangedAge));
        // The "Up" arrow moves the picker by +1 and "Down" by -1.
        PickerArrow("ButtonAgeUp", coppa, picker, 1, "Up");
        PickerArrow("ButtonAgeDown", coppa, picker, -1, "Down");
        Button accept = B.Button("ButtonAccept", coppa, init.OnButtonAcceptCoppa);
        B.Text("Label", accept.transform, "Accept");

        GameObject gdpr = B.Inactive(B.Go("ConsentPanel", ui));
        B.Text("LabelConsent", gdpr.transform, "We use your data to show you ads that suit you. Do you agree?");
        B.Text("Label", B.Button("ButtonAcceptGDPR", gdpr, init.OnButtonAcceptGDPR).transform, "Accept");
        B.Text("Label", B.Button("ButtonNoThanksGDPR", gdpr, init.OnButtonNoThanksGDPR).transform, "No, thanks");
        B.Text("Label", B.Button("ButtonPrivacyPolicy", gdpr, () => init.OnButtonLink("https://example.com/privacy")).transform, "Privacy policy");

        B.Set(init, "parentCoppaMenu", coppa, "parentGDPR", gdpr, "agePicker", picker, "buttonAccept", accept, "parentUI", ui);
    }

    static void PickerArrow(string name, GameObject parent, MassivePickerScrollRect picker, int direction, string label)
    {
        // The button is made without a click handler; the ManualCoppaMove added to the same object
        // supplies it.
        Button button = B.Button(name, parent);
        ManualCoppaMove move = button.gameObject.AddComponent<ManualCoppaMove>();
        move.picker = picker;
        move.directionToMove = direction;
        // The persistent listener is bound to this button's own mover, so each arrow moves the
        // picker with its own direction.
        button.onClick.AddPersistentListener(new UnityAction(move.MovePicker));
        B.Text("Label", button.transform, label);
    }
}
