using UnityEngine;
using Ads;

// Passa al servizio pubblicitario le richieste di Ball1 e gli riporta il trailer visto fino in fondo.
public class Pubblicita : MonoBehaviour
{
	public Ball1 palla;
	
	void Update () 
	{
		// 1: bottone del trailer, 2: primo caricamento dopo un livello completato
		if(palla.premuto_pubblicita_chart==1)
		{
			palla.premuto_pubblicita_chart=0;
			AdService.ShowTrailer(fine_trailer);
		}
		if(palla.premuto_pubblicita_chart==2)
		{
			palla.premuto_pubblicita_chart=0;
			AdService.ShowInterstitial();
		}
	}
	
	void fine_trailer(bool visto_tutto)
	{
		if(visto_tutto){palla.entrato_chart_video=10;}
	}
}
