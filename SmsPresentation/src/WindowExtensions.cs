/*
 * Tells whether a WPF Window was shown with ShowDialog by reading its private _showingAsDialog
 * field through reflection.
 */
using OblaDor.Sms.Framework;
using System;
using System.Reflection;
using System.Windows;

namespace OblaDor.Sms.Framework {
public static class WindowExtensions {
    public static bool IsModal(this Window window) {
        try {
            bool isDialog = (bool)(typeof(Window).GetField("_showingAsDialog", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window));
            return isDialog;
        } catch (Exception ex) {
            SmsLogManager.Log.Error($"Impossible de déterminer si {window.Name} est ouverte de manière Modale ou non. Par défaut, on suppose qu'elle est modale pour autoriser sa fermeture", ex);
            return true;
        }

    }
}
}
