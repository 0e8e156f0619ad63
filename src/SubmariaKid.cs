/*
 * Relays the kid's dismount start and stop calls to gnahObj as KidStartDismount and
 * KidStopDismount messages; the int argument is not used.
 */
using UnityEngine;

public class SubmariaKid : MonoBehaviour 
{
    public GameObject gnahObj;

    void StartDismount(int v){
        gnahObj.SendMessage("KidStartDismount");
    }
    void StopDismount(int v){
        gnahObj.SendMessage("KidStopDismount");
    }

    void KidStartLt90(int v){
        
    }
    void KidStopLt90(int v){
        
    }

    void KidStartRt90(int v){
       
    }
    void KidStopRt90(int v){
      
    }

    void KickConnect(int v){
      
    }
}
