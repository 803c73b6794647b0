/*
 * Configures a "between correspondents" condition built from exactly two child correspondent
 * conditions, A and B, combined with And. Setting Condition on a condition with no children seeds
 * the two children from the declaration with the fixed id. CorrespondentA and CorrespondentB then
 * read them back by position 0 and 1. Both text forms go through Render: it lists each child's own
 * rendering once a child has sub-conditions, and otherwise shows a placeholder that names A and B.
 * ShowEditor maps an id to one child and hands editing to that child.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Melmeto.Connectors.MailRules.Conditions.Correspondent;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.Between
{
  public class BetweenConditionConfiguration : Connectors.MailRules.Conditions.People.Configuration
  {
    /// <summary>
    /// These ids are used both as the entity names given to the seeded children and as the anchor
    /// names in the mini markup, which GetConditionFromId maps back.
    /// </summary>
    const string idCorrespondentA = "A";
    const string idCorrespondentB = "B";

    static readonly Guid s_CorrespondentDeclarationId = new Guid("C2D53CE8-A6FA-47A4-9B13-512E179AEEEB");

    ConditionDeclaration FindCorrespondentDeclaration()
    {
      // The correspondent declaration is looked up among the child declarations of this
      // condition's own declaration.
      var correspondentDeclarations = from declaration in this.Condition.Declaration.ConditionDeclarations.Cast<ConditionDeclaration>()
                                       where declaration.Id == s_CorrespondentDeclarationId
                                       select declaration;

      // First throws InvalidOperationException when no child declaration has the id, so the
      // declaration must list one before an empty condition is assigned.
      return correspondentDeclarations.First();
    }

    bool IsConfigured()
    {
      // Two freshly seeded children with no sub-conditions of their own count as not configured,
      // so the placeholder text is shown until one of them gets content.
      return Condition != null &&
             Condition.Conditions.Count == 2 &&
             (Condition.Conditions[0].Conditions.Count > 0 || Condition.Conditions[1].Conditions.Count > 0);
    }

    string Render(
      string entityText,
      string wordSeparator,
      string lineSeparator,
      Func<MailRulesConditionConfiguration, string> renderCondition
      )
    {
      StringBuilder sb = new StringBuilder("The Message is between correspondents", 100);

      if (IsConfigured())
      {
        sb.Append(':');
        sb.Append(lineSeparator);
        sb.Append(lineSeparator);

        ConditionList conditions = this.Condition.Conditions;
        foreach (Condition cond in conditions)
        {
          // The cast assumes every child's configuration derives from
          // MailRulesConditionConfiguration; any other type throws InvalidCastException.
          sb.Append(renderCondition((MailRulesConditionConfiguration)cond.Configuration));
          sb.Append(lineSeparator);
          sb.Append(lineSeparator);
        }
      }
      else
      {
        // For example, ToString then yields "The Message is between correspondents A and B".
        sb.Append(wordSeparator + entityText);
      }

      return sb.ToString();
    }

    void AddCorrespondent(ConditionDeclaration correspondentDeclaration, string correspondentName)
    {
      // The new child shares the parent's policy, and its configuration must implement
      // ICorrespondentConditionConfiguration for EntityName to be set.
      Condition newCorrespondent = new Condition(correspondentDeclaration, this.Condition.Policy);
      ((ICorrespondentConditionConfiguration)newCorrespondent.Configuration).EntityName = correspondentName;

      this.Condition.Conditions.Add(newCorrespondent);
    }

    Condition GetConditionFromId(string id)
    {
      switch (id)
      {
        case idCorrespondentA:
          return CorrespondentA;
        case idCorrespondentB:
          return CorrespondentB;
        default:
          // Any id other than A or B is rejected.
          throw new InvalidOperationException("Unexpected id");
      }
    }

    #region User_Interface

    /// <summary>
    /// These three options are switched off so the People editor form does not offer them for this
    /// condition.
    /// </summary>
    protected override bool ShowBifurcationOption { get { return false; } }
    protected override bool ShowAllUsersOption { get { return false; } }
    protected override bool ShowExpandGroupsOption { get { return false; } }

    [XmlIgnore]
    public override Condition Condition
    {
      get { return base.Condition; }
      set
      {
        base.Condition = value;
        // Seeding happens only when the incoming condition has no children, so a condition loaded
        // with its children is not given extra ones.
        if (value != null && value.Conditions.Count == 0)
        {
          // Ensure we have two empty correspondents on first use
          ConditionDeclaration correspondentDeclaration = FindCorrespondentDeclaration();
          this.AddCorrespondent(correspondentDeclaration, idCorrespondentA);
          this.AddCorrespondent(correspondentDeclaration, idCorrespondentB);
        }
      }
    }

    protected override void DefineProperties()
    {
      base.DefineProperties();

      // Replaces the Or default set by the base class, so both correspondents must hold once the
      // value is copied to the child list.
      this.Logic = Logic.And;
    }

    public override string ToMiniMarkup()
    {
      // The anchors are named A and B, the same ids GetConditionFromId accepts.
      return Render(
        string.Format("<a name='{0}'>{1}</a> and <a name='{2}'>{3}</a>", idCorrespondentA, idCorrespondentA, idCorrespondentB, idCorrespondentB),
        " ",
        "<br/>",
        delegate(MailRulesConditionConfiguration config)
              {
                return config.ToMiniMarkup();
              }
        );
    }

    public override string ToString()
    {
      return Render(
        string.Format("{0} and {1}", idCorrespondentA, idCorrespondentB),
        " ",
        Environment.NewLine,
        delegate(MailRulesConditionConfiguration config)
              {
                return config.ToString();
              }
        );
    }

    public override System.Windows.Forms.DialogResult ShowEditor(string id)
    {
      // The context id must come out as A or B, or GetConditionFromId throws.
      string contextId = GetContextId(id);
      Condition targetCorrespondent = GetConditionFromId(contextId);
      // The cast assumes the child was created from a correspondent declaration whose
      // configuration is CorrespondentConditionConfiguration.
      CorrespondentConditionConfiguration configuration = (CorrespondentConditionConfiguration)targetCorrespondent.Configuration;
      return configuration.ShowEditor(id);
    }

    #endregion

    /// <summary>
    /// Both accessors depend on the two children that the Condition setter adds, in A-then-B order.
    /// </summary>
    public Condition CorrespondentA { get { return this.Condition.Conditions[0]; } }
    public Condition CorrespondentB { get { return this.Condition.Conditions[1]; } }
  }
}
