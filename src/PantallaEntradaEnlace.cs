/*
 * Opens the legal conditions: web builds run the page's showLegal() script, other platforms open
 * Config.uriCondicionesLegales with Application.OpenURL.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyvaRex.SportsParty {
  public class PantallaEntradaEnlace : MonoBehaviour {

    public void Click()
    {
      if (Config.plataforma == Config.Plataforma.WEB_GL || Config.plataforma == Config.Plataforma.WEB_PLUGIN)
      {
        Application.ExternalEval("showLegal()");
      }
      else
      {
        Application.OpenURL(Config.uriCondicionesLegales);
      }
    }

  }

}
