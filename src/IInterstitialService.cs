/*
 * Shows an ad; WaitForClose returns an IEnumerator to yield on until it closes.
 */
using System.Collections;

public interface IInterstitialService
{
    void ShowAd();
    IEnumerator WaitForClose();
}
