/*
 * Loads and queries one sender's SMS history. The constructor stores the sender id and reads that
 * sender's recent activity into memory through DataAccess. GetRecentData filters and sorts that
 * cached list locally. GetAdvancedHistory turns a Filter into a where-clause string with
 * BuildQueryFromFilter and asks DataAccess for a paged history, which it keeps in FullDataHistory.
 * The two static GetAppointmentMessage overloads look up a single appointment message without any
 * instance state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PeltaTro.Sms;
using System.Linq;


namespace OblaDor.Sms.XClient.Service
{
  public class HistoryManager
  {
    #region FIELDS
    /// <summary>
    /// Replaced on every GetAdvancedHistory call, and set to an empty list when the data access
    /// call fails.
    /// </summary>
    private List<SmsOrigin> _fullDataHistory;
    /// <summary>
    /// Filled once by the constructor; GetRecentData reads it and never reloads it.
    /// </summary>
    private List<SmsOrigin> _recentActivity;
    private int IdCurrentSender;
    #endregion

    #region PROPERTIES
    public List<SmsOrigin> FullDataHistory { get { return _fullDataHistory; } private set { _fullDataHistory = value; } }
    public List<SmsOrigin> RecentActivity { get { return _recentActivity; } private set { _recentActivity = value; } }
    #endregion

    #region CONSTRUCTORS

    /// <summary>
    /// The id must be stored before LoadRecentActivity runs, because that method reads it; a failed
    /// read throws out of the constructor.
    /// </summary>
    public HistoryManager(int idCyvelixPractitioner)
    {
      IdCurrentSender = idCyvelixPractitioner;      
      LoadRecentActivity();
    }
    #endregion    

    #region METHODS

    private void LoadRecentActivity()
    {
      String error = "";
      // The out argument writes the result straight into the backing field of RecentActivity.
      if (!DataAccess.GetRecentActivityBySender(IdCurrentSender, out _recentActivity))
      {
        throw new Exception("Echec de la lecture de l'activité de l'émetteur (idjulie) " + IdCurrentSender + ". Erreur : " + (error ?? ""));
      }
      OblaDor.Sms.Framework.SmsLogManager.Log.Info("Lecture de l'activité de l'émetteur (idjulie) " + IdCurrentSender + " réussie");
    }

    /// <summary>
    /// Joins optional clauses with AND in a fixed order: receiver, message types, date, the raw
    /// Where text, then the deleted flag. The archived clause is always added, and the replies-only
    /// clause is optional after it. Because of the archived clause, the result is never empty, even
    /// when the filter is empty.
    /// </summary>
    private string BuildQueryFromFilter(OblaDor.Sms.Framework.Filter filter, List<ESmsType> types = null)
    {
      String query = "";
      if (filter.Receiver != null && filter.Receiver.FieldNames != null && filter.Receiver.FieldNames.Count > 0)
      {
        // A non-blank key string with an OR or AND condition takes precedence over ReceiverId; if
        // neither applies, no receiver clause is added.
        if (!string.IsNullOrWhiteSpace(filter.Receiver.ReceiverKeyString)
            && (filter.Receiver.Condition == "OR"
            || filter.Receiver.Condition == "AND"))
        {
          query += "( ";
          foreach (string field in filter.Receiver.FieldNames)
          {
            // Single quotes are doubled so the key stays inside the literal, and the trailing %
            // makes this a prefix match.
            query += field + " LIKE '" + filter.Receiver.ReceiverKeyString.Replace("'", "''") + "%' " + filter.Receiver.Condition + " ";
          }
          // Removes the final condition word and its space. With fields nom and prenom, key x and
          // OR, "( nom LIKE 'x%' OR prenom LIKE 'x%' OR " becomes "( nom LIKE 'x%' OR prenom LIKE
          // 'x%'  )".
          query = query.Substring(0, query.Length - filter.Receiver.Condition.Length - 1) + " )";
        }
        else if (filter.Receiver.ReceiverId > 0)
        {
          // Only the first field name is used, compared with the numeric id.
          query += "( " + filter.Receiver.FieldNames[0] + " = " + filter.Receiver.ReceiverId + " )";
        }
      }
      if (types != null && types.Count > 0)
      {
        if (query.Length > 0)
        {
          query += " AND ";
        }
        query += "( ";
        // Each type becomes "msgType = n" using the enum's integer value, with the terms separated
        // by OR inside one parenthesised group.
        for (int i = 0; i < types.Count; i++)
        {
          query += "msgType = " + (int)types[i];
          if (i < (types.Count - 1))
          {
            query += " OR ";
          }
        }
        query += " )";
      }
      if (filter.Date != null && filter.Date.FieldName != null && !string.IsNullOrWhiteSpace(filter.Date.FieldName))
      {
        if (query.Length > 0)
        {
          query += " AND ";
        }
        query += "( ";
        switch (filter.Date.Filter)
        {
          case OblaDor.Sms.Framework.EDateFilter.AFTER:
            query += filter.Date.FieldName + " >= '" + filter.Date.A.Date.ToString("yyyy-MM-dd") + "'";
            break;
          case OblaDor.Sms.Framework.EDateFilter.BEFORE:
            // Adding one day of ticks and then taking Date gives the midnight after A. A day D
            // therefore yields the bound D+1, so messages sent on D are kept.
            query += filter.Date.FieldName + " <= '" + new DateTime(filter.Date.A.Ticks + TimeSpan.FromDays(1).Ticks).Date.ToString("yyyy-MM-dd") + "'";
            break;
          case OblaDor.Sms.Framework.EDateFilter.IN_BETWEEN:
            query += filter.Date.FieldName + " >= '" + filter.Date.A.Date.ToString("yyyy-MM-dd") + "'";
            query += " AND ";
            query += filter.Date.FieldName + " <= '" + new DateTime(filter.Date.B.Ticks + TimeSpan.FromDays(1).Ticks).Date.ToString("yyyy-MM-dd") + "'";
            break;
          // TODAY covers the whole day of A, from its date up to the following date.
          case OblaDor.Sms.Framework.EDateFilter.TODAY:
            query += filter.Date.FieldName + " >= '" + filter.Date.A.Date.ToString("yyyy-MM-dd") + "'";
            query += " AND ";
            query += filter.Date.FieldName + " <= '" + new DateTime(filter.Date.A.Ticks + TimeSpan.FromDays(1).Ticks).Date.ToString("yyyy-MM-dd") + "'";
            break;
        }
        query += " )";
      }
      if (!string.IsNullOrWhiteSpace(filter.Where))
      {
        if (query.Length > 0)
        {
          query += " AND ";
        }
        query += filter.Where + " ";
      }
      if (filter.RemoveDeleted)
      {
        if (query.Length > 0)
        {
          query += " AND ";
        }
        query += "(Supprimé = 0) ";
      }
      // The archived filter is applied in every case, whatever the Filter contains.
      if (query.Length > 0)
      {
        query += " AND ";
      }
      query += " (Archivé = 0) ";
      if (filter.WithRepliesOnly)
      {
        if (query.Length > 0)
        {
          query += " AND ";
        }
        query += "(idreply not null) ";
      }
      return query;
    }

    /// <summary>
    /// Succeeds only when exactly one message matches. Zero or several matches raise
    /// ArgumentException, and a data access failure raises Exception carrying the returned error
    /// text.
    /// </summary>
    public static SmsOrigin GetAppointmentMessage(int senderId, int receiverId, DateTime meetingDate)
    {
      List<SmsOrigin> list = new List<SmsOrigin>();
      String error = "";
      if (!DataAccess.GetInfoAppointmentSms(senderId, receiverId, meetingDate, ref list, ref error))
      {
        throw new Exception(error);
      }
      if (list.Count != 1)
      {
        throw new ArgumentException("Message non trouvé");
      }
      return list.First();
    }

    public static SmsOrigin GetAppointmentMessage(int senderId, string name, string firstname, string phonenumber, DateTime meetingDate)
    {
      List<SmsOrigin> list = new List<SmsOrigin>();
      String error = "";
      if (!DataAccess.GetInfoAppointmentSms(senderId, name, firstname, phonenumber, meetingDate, ref list, ref error))
      {
        throw new Exception(error);
      }
      if (list.Count != 1)
      {
        throw new ArgumentException("Message non trouvé");
      }
      return list.First();
    }

    /// <summary>
    /// Works only on the cached RecentActivity and returns a new list, so adding or removing
    /// entries in the result does not change the cache.
    /// </summary>
    public List<SmsOrigin> GetRecentData<TKey>(Func<SmsOrigin, bool> filter, Func<SmsOrigin, TKey> orderbyQuery, bool orderByDescending = false)
    {
      if (orderByDescending)
      {
        return RecentActivity.Where(x => filter(x)).OrderByDescending(orderbyQuery).ToList();
      }
      else
      {
        return RecentActivity.Where(x => filter(x)).OrderBy(orderbyQuery).ToList();
      }
    }

    /// <summary>
    /// An empty orderbyQuery falls back to newest id first. The index (passed by ref) and nbPages
    /// are whatever DataAccess sets for paging.
    /// </summary>
    public List<SmsOrigin> GetAdvancedHistory(OblaDor.Sms.Framework.Filter filter, string orderbyQuery, int pageSize, bool usePages, List<ESmsType> types, ref int index, out int nbPages)
    {
      string query = BuildQueryFromFilter(filter, types);
      string orderby;
      if (!string.IsNullOrEmpty(orderbyQuery))
      {
        orderby = orderbyQuery;
      }
      else
      {
        orderby = "idSMS DESC";
      }
      if (!DataAccess.GetHistoryBySender(IdCurrentSender, query, orderby, out _fullDataHistory, pageSize, usePages, ref index, out nbPages))
      {
        // A failed read yields an empty list rather than an exception.
        _fullDataHistory = new List<SmsOrigin>();
      }
      return _fullDataHistory;
    }

    #endregion
  }
}
