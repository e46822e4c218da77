using System;
using System.Collections.Generic;

namespace PeltaTro.Install
{
    /// <summary>
    /// Unknown is zero, so an unset source means a manual update.
    /// </summary>
    public enum UpdateManagerType
    {
        /// <summary>
        /// Implemente gestionnaire de mise à jour soit inconnue (maj manuelle)
        /// Pratique pour les composants tiers
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Type de gestionnaire de mise à jour pour jSuite, 
        /// qui stocke les mises à jour dans des blobs azure
        /// </summary>
        Blob,
        /// <summary>
        /// Modèle général de mise à jour via Url simple (cachée par un firewall)
        /// </summary>
        BasicURL
    }

    /// <summary>
    /// Fournit le nécessaire pour que le client prenne la main lors d'un update à distance.
    /// </summary>
    public interface IProductInstallInfo
    {
        /// <summary>
        /// Contient un GUID unique identifiant la source la mise à jour.
        /// Retourné sur demande d'update.
        /// </summary>
        Guid CallerId { get; set; }
        /// <summary>
        /// Identifies the third-party application being updated.
        /// </summary>
        ThirdParty.EThirdPartyApplication App { get; set; }
        /// <summary>
        /// The zero default is Silent.
        /// </summary>
        UpdateKind ExecutionMode { get; set; }
        /// <summary>
        /// The zero default is Unknown, meaning the product is not installed.
        /// </summary>
        InstallType InstallType { get; set; }
    }

    /// <summary>
    /// Indique comment s'effectue la mise à jour du produit.
    /// </summary>
    public enum UpdateKind
    {
        /// <summary>
        /// Par défaut, pour du tiers ou du serveur hlink sur poste serveur
        /// </summary>
        Silent = 0,
        /// <summary>
        /// Mode automatique pas de question
        /// </summary>
        Auto = 1,
        /// <summary>
        /// Avec confirmation uniquement pour les postes clients.
        /// </summary>
        Warn = 2,
    }

    /// <summary>
    /// Indique si le produit est installé via un BootStrapper ou un MSI
    /// </summary>
    public enum InstallType
    {
        /// <summary>
        /// Par défaut, cela signifi que le produit n'est pas installé, c'est à dire que l'on récupère
        /// l'information d'un produit externe.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// BootStrapper is 1 and MSI is 2.
        /// </summary>
        BootStrapper,
        MSI
    }

    /// <summary>
    /// Informations de mise à jour d'un packet
    /// </summary>
    public interface IProductSourceInfo
    {
        /// <summary>
        /// Selects how ProdInfoConnection and Token are read.
        /// </summary>
        UpdateManagerType Kind { get; set; }
        /// <summary>
        /// The connection string used by the chosen manager type.
        /// </summary>
        string ProdInfoConnection { get; set; }
        /// <summary>
        /// Access token paired with the connection.
        /// </summary>
        string Token { get; set; }
    }

    /// <summary>
    /// Information sur les sources d'un produit. Généralement inconnue par le client lui même.
    /// </summary>
    public interface IUnknownManagerType
    {
        /// <summary>
        /// Retourne un  dictionnaire où la valeur de chaque clé est une chaîne de caractère.
        /// </summary>
        /// <returns></returns>
        Dictionary<string, string> GetMeta();
        /// <summary>
        /// The same metadata with values left typed rather than turned into strings.
        /// </summary>
        Dictionary<string, object> GetTypedMeta();
    }

    /// <summary>
    /// Product identity; ProductCode is a Guid, while Version is kept as a string.
    /// </summary>
    public interface IProductInfo
    {
        string ProductName { get; set; }
        string Version { get; set; }
        Guid ProductCode { get; set; } 
    }

    /// <summary>
    /// The location of update blobs: connection, container and name prefix.
    /// </summary>
    public interface IProductConnectionSourceInfo
    {
        string ConnectionString { get; set; }
        string Container { get; set; }
        string Prefix { get; set; }
    }
   
}
