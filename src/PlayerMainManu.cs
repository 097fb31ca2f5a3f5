/*
 * Animates the menu's player model in an endless loop that follows StyleController's current
 * style. Each pass plays that style's attack clip, then changeIdle switches to the style's idle
 * clip and shows the gun, the shuriken, or neither. Any style other than SHURIKEN and NICHIVSAVVA
 * uses the gun clips.
 */
using UnityEngine;
using System.Collections;

public class PlayerMainManu : MonoBehaviour
{

    // ================= Define Value =================	
    private StyleController mStyleCtrl;
    public GameObject mObjGun;
    public GameObject mShuriken;

    // ================= Define tMethod =================	
 
    void Awake () {
        mStyleCtrl = GameObject.FindWithTag("StyleController").GetComponent<StyleController>();
    }

    /// <summary>
    /// Each pass waits 2 s, attacks for 0.5 s, switches to idle and waits one frame, so a cycle
    /// takes about 2.5 s; the loop has no exit.
    /// </summary>
    IEnumerator Start() {
        while (true) {
            yield return new WaitForSeconds(2.0f);

            switch (mStyleCtrl.getNowStyle()) {
                case BulletGenerator.BULLET_STYLE.SHURIKEN:
                    animation.CrossFade("throwing", 0.1f);
                    break;
                case BulletGenerator.BULLET_STYLE.NICHIVSAVVA:
                    animation.CrossFade("combo_punch_1", 0.1f);
                    break;
                default:
                    animation.CrossFade("shooting_gun", 0.1f);
                    break;
            }

            yield return new WaitForSeconds(0.5f);

            changeIdle();

            yield return null;
        }
    }


    public void changeIdle() {

        // The style is read again here, so a style change made during the attack takes effect at
        // this idle step.
        switch (mStyleCtrl.getNowStyle()) {
            case BulletGenerator.BULLET_STYLE.SHURIKEN:
                mObjGun.SetActive(false);
                mShuriken.SetActive(true);
                animation.CrossFade("idle", 0.3f);
                break;
            case BulletGenerator.BULLET_STYLE.NICHIVSAVVA:
                mObjGun.SetActive(false);
                mShuriken.SetActive(false);
                animation.CrossFade("fighting_idle", 0.3f);
                break;
            default:
                mObjGun.SetActive(true);
                mShuriken.SetActive(false);
                animation.CrossFade("gun_idle", 0.3f);
                break;
        }

    }

}
