/*
 * Shows a boss announcement banner. PlayEvent activates the object, shows either the boss or the
 * mini-boss text, fires "PlayIn", waits WaitTime seconds in a coroutine, fires "PlayOut" and
 * deactivates the object after another WaitTime. The texts are relocalized on language change and
 * on game load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Telvano.TapHero
{
    public class BossTextEvent : Singleton<BossTextEvent>
    {
        public MeshText BossText;
        public MeshText BossSubText;
        public MeshText MiniBossText;
        public float WaitTime = 1.0f;

        private Animator _anim;
        private void Awake()
        {
            // Assigns the shared instance in Awake, before Start can hide the object.
            m_instance = this;
            _anim = this.GetComponent<Animator>();

            LocalizationModel.LanguageChangedDelegate += UpdateLanguage;
            GameController.GameLoadedDelegate += UpdateLanguage;
        }

        void OnDestroy()
        {
            LocalizationModel.LanguageChangedDelegate -= UpdateLanguage;
            GameController.GameLoadedDelegate -= UpdateLanguage;
        }

        private void Start()
        {
            // Start relocalizes the texts and deactivates the banner one second later.
            Invoke("DisableChilds", 1);
            UpdateLanguage();
        }

        public void PlayEvent(bool isSuperBoss)
        {
            // The object must be active before PlayAnimationIn, because a coroutine cannot be
            // started on an inactive object.
            this.gameObject.SetActive(true);
            UpdateBossText(isSuperBoss);
            PlayAnimationIn();
        }

        public void TryToPlayEvent(bool isSuperBoss)
        {
            // Starts only when the banner is not already active, so an announcement already
            // showing is not restarted; PlayEvent itself always restarts.
            if (!this.gameObject.activeInHierarchy)
                PlayEvent(isSuperBoss);
        }

        private void PlayAnimationIn()
        {
            _anim.SetTrigger("PlayIn");
            StartCoroutine(WaitForOut());
        }

        private void PlayAnimationOut()
        {
            _anim.SetTrigger("PlayOut");
            Invoke("DisableChilds", WaitTime);
        }

        private void UpdateLanguage()
        {
            LocalizationModel.Instance.LocalizeMeshText(BossText);
            LocalizationModel.Instance.LocalizeMeshText(BossSubText);
            LocalizationModel.Instance.LocalizeMeshText(MiniBossText);
        }

        private void UpdateBossText(bool isSuperBoss)
        {
            // The sub text is left as it is in both cases.
            BossText.gameObject.SetActive(isSuperBoss);
            MiniBossText.gameObject.SetActive(!isSuperBoss);
        }

        private void DisableChilds()
        {
            this.gameObject.SetActive(false);
        }

        private IEnumerator WaitForOut()
        {
            yield return new WaitForSeconds(WaitTime);
            PlayAnimationOut();
        }
    }
}
