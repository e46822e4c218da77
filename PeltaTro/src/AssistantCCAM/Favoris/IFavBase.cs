/*
 * Four read-write string properties: Libelle, Couleur, IconRef and IconCouleur.
 */
using System;

namespace PeltaTro.AssistantCCAM.Favoris
{
    public interface IFavBase
    {
        String Libelle { get; set; }
        String Couleur { get; set; }
        String IconRef { get; set; }
        String IconCouleur { get; set; }
    }
}
