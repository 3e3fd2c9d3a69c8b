/*
 * Runs the effects panel of the video editor, which adds and removes effects on the current clip.
 * ActivePanel shows or hides the panel through animator triggers and then builds or clears one
 * button per effect. Button callbacks (SelectEffect, FocusEffect, PurchaseEffect) route to the
 * ApplyEffect* methods. Each of those toggles one effect on _clip: it saves the clip value it
 * overwrites in the effect data and spends render points, or restores that value and refunds the
 * points. The owning UIEditorVideo must be set through Initialize or SetController before any
 * effect is applied.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DB;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MelroTia.UI
{
    /// <summary>
    /// Clase que maneja los efectos que pueden poseer los clips
    /// </summary>
    public class UIEditorVideoEffectsPanel : MonoBehaviour, IGameEventListener
    {
        #region Variables

        /// <summary>
        /// Set to true or false only when the show or hide animation finishes, not when ActivePanel
        /// is called.
        /// </summary>
        public bool IsActivePanel { get; private set; }

        [SerializeField] private Animator _animator = null;
        [SerializeField] private Canvas _panelCanvas = null;
        
        /// <summary>
        /// Icon instances shown under _anchorImages, one for each effect the clip or the whole
        /// video carries; each rebuild destroys and recreates them.
        /// </summary>
        private readonly List<UIEditorVideoCorrectionImage> _icons = new List<UIEditorVideoCorrectionImage>();

        /// <summary>
        /// Selection event asset. While enabled, this panel listens to it so it can record the last
        /// effect button that was selected.
        /// </summary>
        [SerializeField] private UISelectedEvent _eventSelected = null;

        [SerializeField] private RectTransform _anchorButtons = null;
        [SerializeField] private UIEditorVideoEffectButton _prefabButton = null;
        [SerializeField] private RectTransform _anchorImages = null;
        [SerializeField] private UIEditorVideoCorrectionImage _prefabImage = null;

        /// <summary>
        /// Button instances created by LoadEffectButtons, one per effect other than None. They are
        /// destroyed by ClearButtons.
        /// </summary>
        private readonly List<UIEditorVideoEffectButton> _buttons = new List<UIEditorVideoEffectButton>();
        private UIEditorVideo _uiController;
        /// <summary>
        /// Clip that every HasEffect, IsImprovable and ApplyEffect* call reads and changes.
        /// RemoveAllEffects and ApplyClipForcedEffects swap it for a moment and then put it back.
        /// </summary>
        private VideoClip _clip;
        /// <summary>
        /// Last effect button reported by the selection event. UpdateEffectButtons uses it to
        /// decide whether to pick a default selection.
        /// </summary>
        private UIEditorVideoEffectButton _selectedEffectButton;
        #endregion


        #region Funciones

        #region Unity Events

        /// <summary>
        /// Registration is paired with OnDisable, so the panel gets broadcasts only while it is
        /// enabled.
        /// </summary>
        private void OnEnable()
        {
            if (_eventSelected != null)
                _eventSelected.AddListener(this);
        }

        private void OnDisable()
        {
            if (_eventSelected != null)
                _eventSelected.RemoveListener(this);
        }

        #endregion
        

        /// <summary>
        /// Resets the panel for a new controller. It destroys old buttons, and UpdateIcons(null)
        /// also clears _clip and rebuilds icons from the video-level effects and a null clip.
        /// </summary>
        public void Initialize(UIEditorVideo controller)
        {
            SetController(controller);

            ClearButtons();

            UpdateIcons(null);
        }

        /// <summary>
        /// Inicializa la referencia al controlador
        /// </summary>
        public void SetController(UIEditorVideo controller)
        {
            _uiController = controller;
        }

        /// <summary>
        /// Activa o desactiva el panel de efectos y actualiza los datos del clip
        /// </summary>
        public void ActivePanel(bool active, VideoClip clip, Action onComplete = null)
        {
            // Only activation needs a clip. A null clip with active true logs an error, still
            // calls onComplete so callers do not hang, and returns before the sound plays.
            // Deactivating with a null clip is allowed.
            if (clip == null && active)
            {
                Debug.LogError(new ArgumentNullException("VideoClip").Message);
                onComplete?.Invoke();
                return;
            }
                

            _clip = clip;

            if (active)
            {
                // Buttons are built before the show animation starts, so they exist when the
                // completion callback selects the first one.
                LoadEffectButtons();
                ShowingPanel(() =>
                {
                    IsActivePanel = true;
                    SelectFirstAvailableButton();
                    onComplete?.Invoke();
                });
            }
            else
            {
                HidingPanel(() =>
                {
                    IsActivePanel = false;
                    // Buttons are destroyed only after the hide animation ends, so they stay
                    // visible while the panel animates out.
                    ClearButtons();
                    onComplete?.Invoke();
                });                
            }

            // Plays right away for both show and hide, before the animation completes.
            SoundManager.get.PlaySound("editor_menu_post", 0f, 1f);
        }

        /// <summary>
        /// Actualiza los iconos del Clip
        /// </summary>
        public void UpdateIcons(VideoClip clip)
        {
            // Also replaces _clip. Later effect checks therefore use the clip passed here,
            // including null.
            _clip = clip;

            foreach (UIEditorVideoCorrectionImage icon in _icons)
            {
                if (icon.gameObject != null)
                    Destroy(icon.gameObject);
            }

            _icons.Clear();

            string[] names = Enum.GetNames(typeof(VideoEffect));
            for (int i = 0; i < names.Length; i++)
            {
                VideoEffect effect;
                // The names come from the same enum, so each one parses into its matching value.
                Enum.TryParse(names[i], out effect);

                if (effect == VideoEffect.None)
                    continue;

                // An icon appears when the effect is on either the whole video or the given clip.
                // Both are checked, so an effect on both still gets a single icon.
                if (VideoEffectUtility.HasEffect(_uiController.VideoData.Video, effect) || VideoEffectUtility.HasEffect(_clip, effect))
                {
                    UIEditorVideoCorrectionImage correctionImg = Instantiate(_prefabImage, _anchorImages);
                    correctionImg.Initialize(effect);
                    _icons.Add(correctionImg);
                }
            }
        }

        /// <summary>
        /// Actualiza los datos del clip de video al que se aplican efectos
        /// </summary>
        public void UpdateUIClip(VideoClip clip, bool isSelected)
        {
            // Icons are rebuilt first so _clip is set to the new clip before the buttons read it.
            UpdateIcons(clip);
            UpdateEffectButtons(isSelected);
        }

        #region IGameEventListener

        public void OnBroadcast(GameEventData eventData)
        {
            // Broadcasts from other events are ignored. Selections of objects without an effect
            // button leave the recorded button unchanged.
            if (eventData != null && eventData.GetEvent() == _eventSelected)
            {
                UISelectedEventData data = eventData as UISelectedEventData;
                if (data != null && data.Selected != null)
                {
                    UIEditorVideoEffectButton isEffectButton = data.Selected.GetComponent<UIEditorVideoEffectButton>();

                    if (isEffectButton != null)
                        _selectedEffectButton = isEffectButton;
                }
            }
        }

        public string GetObjectName()
        {
            return "UIEditorVideoEffectsPanel";
        }

        #endregion
        

        /// <summary>
        /// Activa la animación de entrada del panel de efectos
        /// </summary>
        private void ShowingPanel(Action onComplete = null)
        {
            _animator.SetTrigger("in");
            // The sorting order rises at the start so the panel draws above other canvases during
            // the whole entry animation.
            _panelCanvas.sortingOrder = 20;
            StartCoroutine(WaitingAnim("Show", onComplete));
        }

        /// <summary>
        /// Activa la animación de salida del panel de efectos
        /// </summary>
        private void HidingPanel(Action onComplete = null)
        {
            _animator.SetTrigger("out");
            StartCoroutine(WaitingAnim("Hide", () => 
            {
                // The sorting order drops only after the exit animation, so the panel stays on top
                // while it slides out.
                _panelCanvas.sortingOrder = 10;
                onComplete?.Invoke();
            }));
        }

        /// <summary>
        /// Corrutina que espera a que acabe el panel para llamar al evento correspondiente
        /// </summary>        
        private IEnumerator WaitingAnim(string animStateName, Action onComplete)
        {
            // Polls animator layer 0 until it is out of any transition and its current state has
            // the given name. If that state is never reached, onComplete is never called.
            while (_animator.IsInTransition(0) || !_animator.GetCurrentAnimatorStateInfo(0).IsName(animStateName))
            {
                // Waits between checks through Yielder.Seconds instead of checking every frame.
                yield return Yielder.Seconds(0.04347826f, "UIEditorVideoEffectsPanel");
            }

            onComplete?.Invoke();
        }

        /// <summary>
        /// Limpia la lista de botones de efectos
        /// </summary>
        private void ClearButtons()
        {
            foreach (UIEditorVideoEffectButton effectBtn in _buttons)
            {
                if (effectBtn.gameObject != null)
                    Destroy(effectBtn.gameObject);
            }

            _buttons.Clear();
        }

        /// <summary>
        /// Picks a default selection: the first unlocked button, otherwise the first button even if
        /// locked, otherwise null when there are no buttons.
        /// </summary>
        private void SelectFirstAvailableButton()
        {
            foreach (UIEditorVideoEffectButton effectBtn in _buttons)
            {
                if (!effectBtn.IsLocked)
                {
                    _uiController.SetFirstSelected(effectBtn.gameObject);
                    return;
                }
            }

            if (_buttons.Count > 0)
                _uiController.SetFirstSelected(_buttons[0].gameObject);
            else
                _uiController.SetFirstSelected(null);
        }

        /// <summary>
        /// Carga la lista de botones de efectos
        /// </summary>
        private void LoadEffectButtons()
        {
            // A full rebuild. Buttons from a previous load are destroyed first, so repeated calls
            // such as after a purchase do not stack duplicates.
            ClearButtons();

            string[] names = Enum.GetNames(typeof(VideoEffect));
            for (int i = 0; i < names.Length; i++)
            {
                VideoEffect effect;
                Enum.TryParse(names[i], out effect);
                
                if (effect == VideoEffect.None)
                    continue;

                UIEditorVideoEffectButton correctionBtn = Instantiate(_prefabButton, _anchorButtons);

                bool hasEffect = HasEffect(effect);
                // The value passed as isInteractable is the negation of IsInteractable. It is true
                // only when the clip lacks the effect and the remaining render points are below
                // its cost.
                bool isInteractable = !IsInteractable(effect);
                bool isImprovable = !hasEffect && !IsImprovable(effect);

                // Effects not yet bought get a purchase button instead. That button has no focus
                // callback, and its third argument is true when the current money is below the
                // purchase price, for example 80 money against a price of 100.
                if (VideoEffectUtility.IsEffectAvailable(effect))
                {
                    correctionBtn.Initialize(effect, hasEffect, isInteractable, isImprovable, SelectEffect, FocusEffect, _clip);
                    _buttons.Add(correctionBtn);

                    UIEditorVideoCorrectionImage correctionImg = Instantiate(_prefabImage, _anchorImages);
                    correctionImg.Initialize(effect);
                    _icons.Add(correctionImg);
                }
                else
                {
                    int price = VideoEffectUtility.GetEffectPurchaseCost(effect);
                    correctionBtn.Initialize(effect, false, DataManager.get.money.GetMoney() < price, isImprovable, PurchaseEffect, null, _clip, true);                    
                    _buttons.Add(correctionBtn);
                }
            }

            // Rebuilds the icon row from the clip and the video after the buttons are in place.
            UpdateIcons(_clip);
        }

        private void PurchaseEffect(VideoEffect effect, bool isSelectedIn)
        {
            int cost = VideoEffectUtility.GetEffectPurchaseCost(effect);

            // The purchase goes through only when SpendMoney reports success. The buttons are then
            // rebuilt so the bought effect gets a working button, and the selection is reset
            // because the old button objects are destroyed.
            if (DataManager.get.money.SpendMoney(cost))
            {
                VideoEffectUtility.PurchaseEffect(effect);
                LoadEffectButtons();
                SelectFirstAvailableButton();
            }
        }

        /// <summary>
        /// Actualiza los botones de efectos para que se muestren interactuables o no segun sus propiedades
        /// </summary>
        private void UpdateEffectButtons(bool isSelected)
        {
            // When the clip is not selected, only the icons refresh. Button states keep their
            // previous values.
            if (isSelected)
            {
                foreach (UIEditorVideoEffectButton effectBtn in _buttons)
                {
                    // Only bought effects are re-initialized. Purchase buttons keep their state
                    // from LoadEffectButtons.
                    if (VideoEffectUtility.IsEffectAvailable(effectBtn.Effect))
                    {
                        bool hasEffect = HasEffect(effectBtn.Effect);
                        bool isInteractable = !IsInteractable(effectBtn.Effect);
                        // Here the value is false whenever the clip has the effect or the negated
                        // interactable flag is true. That differs from the formula in
                        // LoadEffectButtons.
                        bool isImprovable = !(hasEffect || isInteractable) && !IsImprovable(effectBtn.Effect);
                        effectBtn.Initialize(effectBtn.Effect, hasEffect, isInteractable, isImprovable, SelectEffect, FocusEffect, _clip);
                    }
                }

                // A default selection is chosen only if no effect button has been reported by the
                // selection event.
                if (_selectedEffectButton == null)
                    SelectFirstAvailableButton();
            }

            UpdateIcons(_clip);
        }

        /// <summary>
        /// Comprueba si hay alguna mejora de un efecto disponible con el clip actual
        /// </summary>
        private bool IsImprovable(VideoEffect effect)
        {

            switch (effect)
            {
                case VideoEffect.Postpro:
                case VideoEffect.InBumper:
                case VideoEffect.OutBumper:
                case VideoEffect.Wipe:
                    return CanImproveScore(effect);
                default:
                    return CanEraseDebuff(effect);
            }
        }

        /// <summary>
        /// Comprueba si el efecto elimina el estado de algun <c>VideoClipState</c>
        /// </summary>
        private bool CanEraseDebuff(VideoEffect effect)
        {
            if (effect == VideoEffect.Copyright && _clip.state == VideoClipState.Copyright)
                return true;
            else if (effect == VideoEffect.Corrupt && _clip.state == VideoClipState.Corrupt)
                return true;

            return false;
        }

        /// <summary>
        /// Comprueba si el efecto puede incrementar el score del clip
        /// </summary>
        private bool CanImproveScore(VideoEffect effect)
        {
            switch (effect)
            {
                case VideoEffect.Postpro:
                    return _uiController.GetClipScore(_clip) > 0;
                case VideoEffect.InBumper:
                    // Once InBumper is applied, connections_in is set to "111", so this returns
                    // false for a clip that already has the bumper. Entry clips are never
                    // improvable.
                    return _clip.connections_in != "111" && !_clip.is_enter;
                case VideoEffect.OutBumper:
                    // Mirrors the InBumper rule on the output side, using connections_out and
                    // is_exit.
                    return _clip.connections_out != "111" && !_clip.is_exit;
                case VideoEffect.Wipe:
                    return _uiController.GetClipScore(_clip) > 0;
                default:
                    // Reached only if IsImprovable sends an effect not listed above, which its
                    // switch does not do.
                    return true;
            }
        }

        /// <summary>
        /// The check is inclusive. For example, 3 remaining points against a cost of 3 passes, and
        /// 2 fails.
        /// </summary>
        private bool HasEnoughRenderPoints(VideoEffect effect)
        {
            int effectCost = VideoEffectUtility.GetEffectCost(effect);
            return _uiController.VideoData.RemainingRenderPoints >= effectCost;
        }

        /// <summary>
        /// An effect already on the clip stays usable even with zero points, so the player can
        /// always turn it off and get the refund.
        /// </summary>
        private bool IsInteractable(VideoEffect effect)
        {
            // si el effecto esta activo el boton es interactuable
            if (HasEffect(effect))
                return true;

            // si hay puntos suficientes para renderizar el boton es interactuable
            if (HasEnoughRenderPoints(effect))
                return true;

            return false;
        }

        /// <summary>
        /// Comprueba si el clip tiene un efecto
        /// </summary>
        private bool HasEffect(VideoEffect effect)
        {
            return VideoEffectUtility.HasEffect(_clip, effect);
        }

        private void FocusEffect(VideoEffect effect, bool isFocusIn)
        {
            // Hovering previews an effect: focus in adds it if it is missing, and focus out
            // removes it if it is present. Because ApplyEffect toggles, this guard stops a
            // repeated focus event from undoing the preview.
            if ((isFocusIn && !HasEffect(effect)) || (!isFocusIn && HasEffect(effect)))
            {
                ApplyEffect(effect);             
            }

            // Passes false to mark this as a focus preview. SelectEffect passes true.
            _uiController.UpdateClipOnEffect(_clip, false);
        }

        private void SelectEffect(VideoEffect effect, bool isSelectedIn)
        {
            // ApplyEffect toggles, so it runs only when the requested state (isSelectedIn) differs
            // from the current one. A repeated select leaves the clip unchanged.
            bool hasEffect = HasEffect(effect);

            // OFF
            if (!isSelectedIn && hasEffect)
            {
                ApplyEffect(effect);
            }
            // ON
            else if (isSelectedIn && !hasEffect)
            {
                ApplyEffect(effect);
            }

            _uiController.UpdateClipOnEffect(_clip, true);
            // After the selection is handled, an alert is shown if the effect is still not usable
            // on this clip.
            CheckEffect(effect);
        }

        /// <summary>
        /// Aplica los efectos que no se pueden quitar
        /// </summary>
        public void ApplyClipForcedEffects(VideoClip clip, VideoEffect effects)
        {
            // ApplyEffect* works on _clip, so the target clip is swapped in and the panel's own
            // clip is restored at the end.
            VideoClip aux = _clip;
            _clip = clip;

            foreach (VideoEffect effect in Enum.GetValues(typeof(VideoEffect)))
            {
                // VideoEffect is tested as bit flags. Each flagged effect goes through the
                // toggling ApplyEffect, which adds it when the clip does not yet carry it.
                if(effect != VideoEffect.None && effects.HasFlag(effect))                
                    ApplyEffect(effect);
            }  

            _clip = aux;
        }

        /// <summary>
        /// The single entry point for toggling an effect. An effect value with no branch here only
        /// logs an error and changes nothing.
        /// </summary>
        private void ApplyEffect(VideoEffect effect)
        {
            switch (effect)
            {
                case VideoEffect.Postpro:
                    ApplyEffectPostPro();
                    break;
                case VideoEffect.OutBumper:
                    ApplyEffectOutBumper();
                    break;
                case VideoEffect.InBumper:
                    ApplyEffectInBumper();
                    break;
                case VideoEffect.Wipe:
                    ApplyEffectWipe();
                    break;
                case VideoEffect.Copyright:
                    ApplyEffectCopyright();
                    break;
                case VideoEffect.Corrupt:
                    ApplyEffectCorrupt();
                    break;
                default:
                    Debug.LogError(new NotImplementedException($"ApplyEffect( effect:{effect.ToString()} )"));
                    break;
            }
        }

        private void CheckEffect(VideoEffect effect)
        {
            // Runs only when the clip lacks the effect and the points fall short. The message
            // depends on whether the remaining points are below the effect's cost.
            if (!IsInteractable(effect))
            {
                int cost = VideoEffectUtility.GetEffectCost(effect);

                string msg = "";
                if (_uiController.VideoData.RemainingRenderPoints < cost)
                    msg = LocaleManager.getLiteral("_ui_videoeditor_error_energy");
                else
                    msg = LocaleManager.getLiteral("_ui_videoeditor_error_effect");

                _uiController.VideoAlert.ShowAlert(msg);
            }
        }

        /// <summary>
        /// Elimina todos los efectos del clip
        /// </summary>
        public void RemoveAllEffects(VideoClip clip)
        {
            // Swaps the target clip in the same way as ApplyClipForcedEffects. Each effect present
            // is toggled off, which refunds its render points and restores the saved clip values.
            VideoClip aux = _clip;
            _clip = clip;

            if (VideoEffectUtility.HasEffect(clip, VideoEffect.Postpro))
                ApplyEffectPostPro();

            if (VideoEffectUtility.HasEffect(clip, VideoEffect.OutBumper))
                ApplyEffectOutBumper();

            if (VideoEffectUtility.HasEffect(clip, VideoEffect.InBumper))
                ApplyEffectInBumper();

            if (VideoEffectUtility.HasEffect(clip, VideoEffect.Wipe))
                ApplyEffectWipe();

            if (VideoEffectUtility.HasEffect(clip, VideoEffect.Copyright))
                ApplyEffectCopyright();

            if (VideoEffectUtility.HasEffect(clip, VideoEffect.Corrupt))
                ApplyEffectCorrupt();

            _clip = aux;
        }

        /// <summary>
        /// Aplica o elimina el efecto postpro y actualiza sus variables
        /// </summary>
        private void ApplyEffectPostPro()
        {
            if (VideoEffectUtility.HasEffect(_clip, VideoEffect.Postpro))
            {
                // The effect data is read before removal, because it holds the score from before
                // the effect was added.
                VideoEffectData clipEffect = VideoEffectUtility.GetEffectData(_clip, VideoEffect.Postpro);
                VideoEffectUtility.RemoveEffect(_clip, VideoEffect.Postpro);

                if (_uiController != null)
                {
                    int effectCost = VideoEffectUtility.GetEffectCost(VideoEffect.Postpro);
                    _uiController.VideoData.AddRenderPoints(effectCost);
                }

                if (clipEffect != null)
                    _clip.score = clipEffect.DataInt;
            }
            else
            {
                // Saves the current score in the effect, then adds 3. For example, a score of 4 is
                // stored and becomes 7, and removing the effect later restores 4 and refunds the
                // cost.
                VideoEffectUtility.AddEffect(_clip, VideoEffect.Postpro, _clip.score);
                int effectCost = VideoEffectUtility.GetEffectCost(VideoEffect.Postpro);
                _uiController.VideoData.SubstractRenderPoints(effectCost);
                _clip.score = _clip.score + 3;
            }
        }

        /// <summary>
        /// Aplica o elimina el efecto OutBumper y actualiza sus variables
        /// </summary>
        private void ApplyEffectOutBumper()
        {
            if (VideoEffectUtility.HasEffect(_clip, VideoEffect.OutBumper))
            {
                VideoEffectData clipEffect = VideoEffectUtility.GetEffectData(_clip, VideoEffect.OutBumper);
                VideoEffectUtility.RemoveEffect(_clip, VideoEffect.OutBumper);

                if (_uiController != null)
                {
                    int effectCost = VideoEffectUtility.GetEffectCost(VideoEffect.OutBumper);
                    _uiController.VideoData.AddRenderPoints(effectCost);
                }

                // Restores the connections_out saved when the bumper was added.
                _clip.connections_out = clipEffect.DataStr;
            }
            else
            {
                // Saves the current connections_out in the effect before forcing it to "111". That
                // value also makes CanImproveScore return false for this clip.
                VideoEffectUtility.AddEffect(_clip, VideoEffect.OutBumper, _clip.connections_out);
                int effectCost = VideoEffectUtility.GetEffectCost(VideoEffect.OutBumper);
                _uiController.VideoData.SubstractRenderPoints(effectCost);
                _clip.connections_out = "111";
            }
        }

        /// <summary>
        /// Aplica o elimina el efecto InBumper y actualiza sus variables
        /// </summary>
        private void ApplyEffectInBumper()
        {
            if (VideoEffectUtility.HasEffect(_clip, VideoEffect.InBumper))
            {
                VideoEffectData clipEffect = VideoEffectUtility.GetEffectData(_clip, VideoEffect.InBumper);
                VideoEffectUtility.RemoveEffect(_clip, VideoEffect.InBumper);

                if (_uiController != null)
                {
                    int effectCost = VideoEffectUtility.GetEffectCost(VideoEffect.InBumper);
                    _uiController.VideoData.AddRenderPoints(effectCost);
                }

                if (clipEffect != null)
                    _clip.connections_in = clipEffect.DataStr;
            }
            else
            {
                // Same save-and-overwrite pattern as OutBumper, applied to connections_in.
                VideoEffectUtility.AddEffect(_clip, VideoEffect.InBumper, _clip.connections_in);
                int effectCost = VideoEffectUtility.GetEffectCost(VideoEffect.InBumper);
                _uiController.VideoData.SubstractRenderPoints(effectCost);
                _clip.connections_in = "111";
            }
        }

        /// <summary>
        /// Aplica o elimina el efecto Wipe y actualiza sus variables
        /// </summary>
        private void ApplyEffectWipe()
        {
            if (VideoEffectUtility.HasEffect(_clip, VideoEffect.Wipe))
            {
                VideoEffectUtility.RemoveEffect(_clip, VideoEffect.Wipe);

                if (_uiController != null)
                {
                    int effectCost = VideoEffectUtility.GetEffectCost(VideoEffect.Wipe);
                    _uiController.VideoData.AddRenderPoints(effectCost);
                }
            }
            else
            {
                // Stores 2 as the effect data. Wipe changes no clip field, so toggling it only
                // moves render points.
                VideoEffectUtility.AddEffect(_clip, VideoEffect.Wipe, 2);
                int effectCost = VideoEffectUtility.GetEffectCost(VideoEffect.Wipe);
                _uiController.VideoData.SubstractRenderPoints(effectCost);
            }
        }

        /// <summary>
        /// Aplica o elimina el efecto Copyright y actualiza sus variables
        /// </summary>  
        private void ApplyEffectCopyright()
        {
            if (VideoEffectUtility.HasEffect(_clip, VideoEffect.Copyright))
            {
                VideoEffectUtility.RemoveEffect(_clip, VideoEffect.Copyright);

                if (_uiController != null)
                {
                    int effectCost = VideoEffectUtility.GetEffectCost(VideoEffect.Copyright);
                    _uiController.VideoData.AddRenderPoints(effectCost);
                }

                _clip.state = VideoClipState.Copyright;
            }
            else
            {
                VideoEffectUtility.AddEffect(_clip, VideoEffect.Copyright, 0);
                int effectCost = VideoEffectUtility.GetEffectCost(VideoEffect.Copyright);
                _uiController.VideoData.SubstractRenderPoints(effectCost);
                _clip.state = VideoClipState.None;
            }
        }

        /// <summary>
        /// Aplica o elimina el efecto Corrupt y actualiza sus variables
        /// </summary>
        private void ApplyEffectCorrupt()
        {
            // The only toggle guarded by null checks. If the controller, its VideoData, the clip
            // or DataManager.get is null, nothing happens.
            if (_uiController != null && _uiController.VideoData != null && _clip != null && DataManager.get != null)
            {
                if (VideoEffectUtility.HasEffect(_clip, VideoEffect.Corrupt))
                {
                    VideoEffectData clipEffect = VideoEffectUtility.GetEffectData(_clip, VideoEffect.Corrupt);
                    VideoEffectUtility.RemoveEffect(_clip, VideoEffect.Corrupt);

                    if (_uiController != null)
                    {
                        int effectCost = VideoEffectUtility.GetEffectCost(VideoEffect.Corrupt);
                        _uiController.VideoData.AddRenderPoints(effectCost);
                    }

                    if (clipEffect != null)
                        _clip.score = clipEffect.DataInt;

                    // Removal restores the saved score and puts the clip back into Corrupt state.
                    _clip.state = VideoClipState.Corrupt;
                }
                else
                {
                    VideoEffectUtility.AddEffect(_clip, VideoEffect.Corrupt, _clip.score);
                    int effectCost = VideoEffectUtility.GetEffectCost(VideoEffect.Corrupt);
                    _uiController.VideoData.SubstractRenderPoints(effectCost);

                    YoutuberLevel level = DataManager.get.utubeChannel.youtuber_level;

                    // The repaired score is rolled from the channel's youtuber level rather than
                    // taken from the old score. The old score is kept in the effect data so
                    // removal can restore it.
                    _clip.score = GetFixCorruptScore(level);
                    _clip.state = VideoClipState.None;
                }
            }
        }

        private int GetFixCorruptScore(YoutuberLevel level)
        {
            // luck is the floor of the save-game luck passed through MathHelpers.SetRange with the
            // bounds 0, 100, 1 and 5.
            int luck = Mathf.FloorToInt(MathHelpers.SetRange(DataManager.get.saveGame.luck, 0, 100, 1, 5));
            
            // A level not listed below keeps this score of 1.
            int score = 1;
            switch (level)
            {
                case YoutuberLevel.Bronze:
                    // With integer arguments Random.Range excludes its maximum, so Bronze always
                    // yields exactly luck. Higher levels widen the roll. For example, Gold with
                    // luck 3 gives 3 to 6, and BlueDiamond with luck 5 gives 5 to 12, which the
                    // clamp caps at 9.
                    score = Mathf.Clamp(UnityEngine.Random.Range(luck, luck + 1), 1, 9);
                    break;
                case YoutuberLevel.Silver:
                    score = Mathf.Clamp(UnityEngine.Random.Range(luck, luck + 2), 1, 9);
                    break;
                case YoutuberLevel.Gold:
                    score = Mathf.Clamp(UnityEngine.Random.Range(luck, luck + 4), 1, 9);
                    break;
                case YoutuberLevel.Diamond:
                    score = Mathf.Clamp(UnityEngine.Random.Range(luck, luck + 6), 1, 9);
                    break;
                case YoutuberLevel.Ruby:
                    score = Mathf.Clamp(UnityEngine.Random.Range(luck, luck + 7), 1, 9);
                    break;
                case YoutuberLevel.BlueDiamond:
                    score = Mathf.Clamp(UnityEngine.Random.Range(luck, luck + 8), 1, 9);
                    break;
            }

            return score;
        }
        #endregion
    }
}
