/*
 * Defines the COM contract a host application uses to drive the SMS client. It holds dual
 * interfaces for sender, receiver and message data, a service interface whose calls each return a
 * status code with text, and the enums those calls exchange. A caller fills ISender, IReceiver and
 * IMessage objects, passes them to IMessageNetService methods and reads the EServiceStatus in the
 * returned SmsServiceResponse. IPoolBase and ERegisteredAction are not COM-visible; they describe
 * an action saved to disk and replayed later by ResumeFromPoolManager.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using PeltaTro.Sms;
using CalbeVo.Helpers;
using OblaDor.Sms.Framework;
using PeltaTro.Security;

namespace OblaDor.Sms.XClient
{
    /// <summary>
    /// The Guid fixes the interface identity that registered COM clients see. A dual interface
    /// binds by vtable slot in declaration order, so changing the Guid, or reordering, inserting or
    /// removing members, breaks existing callers.
    /// </summary>
    [Guid("E9AE0D62-810F-48CB-8BE9-4A0A87EC86BD"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IReceiver
    {
        int Id { get; set; }
        bool IdRequired { get; set; } //par défaut il s'agit d'un INT32, par défaut nul
        int IdCyvelix { get; set; }
        string Name { get; set; }
        string FirstName { get; set; }
        string Civility { get; set; }
        string PhoneNumber { get; set; }
        bool PhoneNumberRequired { get; set; }
        string Email { get; set; }

        int ReminderDelay_hour { get; set; }
    }

    [Guid("396BF91E-34E5-46A6-9856-68CE1ABD386D"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ISender
    {
        int Id { get; set; }
        bool IdRequired { get; set; } //par défaut il s'agit d'un INT32, par défaut nul
        int IdCyvelix { get; set; }
        string Name { get; set; }
        string FirstName { get; set; }
        string Civility { get; set; }
        string Email { get; set; }
        string PhoneNumber { get; set; }
    }

    [Guid("035CEA47-B0DF-43B7-8130-FF7646C02C41"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMessage
    {
        int Id { get; set; }
        bool IdRequired { get; set; } //par défaut il s'agit d'un INT32, par défaut nul
        int IdSender { get; set; }
        string Content { get; set; }
        DateTime EventDate { get; set; }
        bool EventDateRequired { get; set; }
        string SearchQuery { get; set; }
        bool SearchQueryRequired { get; set; }
        EMessageNature Nature { get; set; }
        EMessageTemplate Template { get; set; }
        int Duration_minute { get; set; }
        int FauteuilIndex { get; set; }
    }

    /// <summary>
    /// Only SUCCESSFUL is numbered and the rest count up from it, so MAIN_FAILURE is 1 and
    /// BROADCAST_FAILED is 23. COM clients compare the integer, so new codes belong at the end.
    /// </summary>
    [ComVisible(true)]
    public enum EServiceStatus
    {
        SUCCESSFUL = 0,
        MAIN_FAILURE,
        ALREADY_CREATED,
        NOT_INIT,
        CONFIG,
        REMOTING,
        WEB,
        BAD_AUTHENTICATION,
        VERSION,
        GUI_RENDERING,
        ARGUMENTS,
        MESSAGE_NOT_DELETABLE,
        NOT_AUTHENTICATE,
        ALREADY_AUTHENTICATE,
        DELETED_PRAT,
        RECEIVER_NOT_FOUND,
        NOT_IMPLEMENTED,
        ALREADY_SENT,
        SEND_FAILED,
        INCOMPLETE,
        USER_CANCELATION,
        SUCCESSFUL_WITH_AUTH,
        NO_SETTINGS,
        BROADCAST_FAILED
    }
    /// <summary>
    /// Sequential layout keeps the field order Code then Message in the marshaled struct, which COM
    /// callers rely on to read the fields.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), ComVisible(true)]
    public struct SmsServiceResponse
    {
        public EServiceStatus Code;
        public string Message;
    }

    [ComVisible(true)]
    public enum EMessageNature
    {
        SMS = 0,
        EMAIL
    }

    /// <summary>
    /// Modèles de template SMS disponible par la SmsApp
    /// </summary>
    [ComVisible(true)]
    public enum EMessageTemplate
    {
        NONE,
        REMINDER,
        MULTICRITERIA,
        FIRST_DATE,
        CONFIRMATION,
        /// <summary>
        /// The first five names take 0 to 4, while REMINDER_ONE_WEEK_BEFORE and MASSIVE_REMIND_FLOW
        /// are pinned to 7 and 8, so 5 and 6 have no name.
        /// </summary>
        REMINDER_ONE_WEEK_BEFORE = 7,
        MASSIVE_REMIND_FLOW = 8
   }
    #region JSON
    /// <summary>
    /// Invalid (0) is what the pool reports when no file was read or the read failed. Unknown means
    /// a file held no recognized action, and Delete is the only action PoolFactory builds.
    /// </summary>
    public enum ERegisteredAction
    {
        Invalid = 0,
        Unknown,
        Delete
    }

    /// <summary>
    /// Action names the stored request, and DoIt returns true once the request went through. When
    /// DoIt returns false or throws, ResumeFromPoolManager writes the file content back so the
    /// request can be retried.
    /// </summary>
    public interface IPoolBase
    {
        ERegisteredAction Action { get; }
        bool DoIt();
    }
    #endregion

    [Guid("E66C39CB-BB8B-4738-AA0E-5E0D1F2DB230"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMessageNetService
    {
        SmsServiceResponse RegisterApplicationContext();
        SmsServiceResponse Create();
        SmsServiceResponse Shutdown();

        SmsServiceResponse ShowMessenger(ISender sender, IReceiver receiver, bool useModal);
        SmsServiceResponse AddSender(ISender sender);
        SmsServiceResponse ChangeSender(ISender sender);
        SmsServiceResponse DeleteSender(ISender sender);

        /// <summary>
        /// Obtention des informations de messages SMS d'un praticien (application cliente CyvelixSms)
        /// </summary>
        /// <param name="practitionerPosition"></param>
        /// <param name="senderSettings"></param>
        /// <returns></returns>
        SmsServiceResponse GetSenderSettings(int practitionerPosition, ref ISenderSettings senderSettings);
        /// <summary>
        /// Enregistrement des informations de messages SMS d'un praticien (application cliente CyvelixSms)
        /// </summary>
        /// <param name="senderSettings"></param>
        /// <returns></returns>
        SmsServiceResponse SetSenderSettings(ISenderSettings senderSettings);
        SmsServiceResponse ShowMessage(IMessage sms, IReceiver receiver);

        SmsServiceResponse AddReceiver(IReceiver receiver);
        SmsServiceResponse AddReceivers(IReceiver[] receivers);
        SmsServiceResponse ChangeReceiver(IReceiver receiver);
        SmsServiceResponse DeleteReceiver(IReceiver receiver);

        SmsServiceResponse AddMessage(IMessage message, IReceiver idReceiver);
        /// <summary>
        /// COM has no overloading, so type library export gives this second AddMessage a suffixed
        /// name for COM callers.
        /// </summary>
        SmsServiceResponse AddMessage(IMessage message, IReceiver[] idReceivers);
        SmsServiceResponse ChangeMessage(IMessage message, IReceiver idReceiver, DateTime newEventDate);
        SmsServiceResponse DeleteMessage(IMessage message, IReceiver idReceiver);
        SmsServiceResponse DeleteAllMessages(ISender sender, bool trueSync);

        /// <summary>
        /// Effectue une synchronisation de tous les messages d'un émetteur ainsi que tous les destinataires concernés dans les messages autorisés (config)
        /// </summary>
        /// <param name="messages"></param>
        /// <param name="receivers"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        SmsServiceResponse ManageSynchronisation(IMessage[] messages, IReceiver[] receivers, DateTime from, DateTime to);
    }
}
