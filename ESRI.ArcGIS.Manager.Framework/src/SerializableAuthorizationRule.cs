namespace ESRI.ArcGIS.Manager.Framework
{
  using System;
  using System.Collections.Specialized;
  using System.Configuration;
  using System.Web;
  using System.Web.Configuration;
  using System.Web.UI;
  using System.Web.UI.HtmlControls;


  /// <summary>
  /// This class implements an equivalent for AuthorizationRule class of System.Web.Configuration associated with
  /// web.config files. The functionality of this class is generally the same as AuthorizationRule, except it is
  /// serializable.
  /// </summary>
  [Serializable]
  public class SerializableAuthorizationRule
  {
    /// <summary>
    /// The rule counts as deny unless this is set to true.
    /// </summary>
    private bool _IsAllowRuleAction = false;
    private StringCollection _Roles = new StringCollection();
    private StringCollection _Users = new StringCollection();
    private StringCollection _Verbs = new StringCollection();

    public SerializableAuthorizationRule()
    {
    }

    /// <summary>
    /// Copies the action, roles, users and verbs from the configuration rule so it can be
    /// serialized.
    /// </summary>
    public SerializableAuthorizationRule(AuthorizationRule rule)
    {
      GetFromAuthorizationRule(rule);
    }

    #region Properties
    /// <summary>
    /// Represents whether this rule is allow type or deny type
    /// </summary>
    public bool IsAllowRuleAction
    {
      get { return _IsAllowRuleAction; }
      set { _IsAllowRuleAction = value; }
    }

    /// <summary>
    /// Represents the roles encapsulated by this rule
    /// </summary>
    public StringCollection Roles
    {
      get { return _Roles; }
      set { _Roles = value; }
    }

    /// <summary>
    /// Represents the Users encapsulated by this rule
    /// </summary>
    public StringCollection Users
    {
      get { return _Users; }
      set { _Users = value; }
    }

    /// <summary>
    /// Represents the Verbs encapsulated by this rule
    /// </summary>
    public StringCollection Verbs
    {
      get { return _Verbs; }
      set { _Verbs = value; }
    }

    #endregion

    /// <summary>
    /// Returns an AuthorizationRule corresponding to this SerializableAuthorizationRule
    /// </summary>
    /// <returns></returns>
    public AuthorizationRule GetAsAuthorizationRule()
    {
      // Builds a new configuration rule each time; later edits to this object do not reach rules
      // already returned.
      AuthorizationRule authRule=null;
                    
      // create the authorization rule object
      if (this.IsAllowRuleAction)
        authRule = new AuthorizationRule(AuthorizationRuleAction.Allow);
      else
        authRule = new AuthorizationRule(AuthorizationRuleAction.Deny);

      // add Roles
      foreach (string role in this.Roles)
      {
        // Entries are copied in their stored order; duplicates are not removed.
        authRule.Roles.Add(role);
      }

      // add Users
      foreach (string user in this.Users)
      {
        authRule.Users.Add(user);
      }

      // add verbs
      foreach (string verb in this.Verbs)
      {
        authRule.Verbs.Add(verb);
      }

      // Return authRule
      return authRule;
    }

    /// <summary>
    /// Modifies this rule as per the AuthorizationRule passed
    /// </summary>
    /// <param name="rule"></param>
    /// <returns></returns>
    public SerializableAuthorizationRule GetFromAuthorizationRule(AuthorizationRule rule)
    {
      // set the action
      if(rule.Action == AuthorizationRuleAction.Allow)
        IsAllowRuleAction = true;
      else
        IsAllowRuleAction = false;

      // populate Roles
      this.Roles.Clear();
      // Every collection is cleared before copying, so calling this again replaces the earlier
      // contents instead of merging.
      foreach (string role in rule.Roles)
      {
        this.Roles.Add(role);
      }

      // populate Users
      this.Users.Clear();
      foreach (string user in rule.Users)
      {
        this.Users.Add(user);
      }

      // populate verbs
      this.Verbs.Clear();
      foreach (string verb in rule.Verbs)
      {
        this.Verbs.Add(verb);
      }

      // return this rule with everything set
      return this;
    }

  }
}
