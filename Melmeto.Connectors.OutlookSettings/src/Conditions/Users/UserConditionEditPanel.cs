/*
 * Shows the user-list condition as a link label whose link opens a directory picker. Assigning
 * Configuration wires the Click handler and the PPEObjectContentChanged subscription, so
 * LayoutContent reruns whenever the configuration reports a change. Drop sets it to null, which
 * removes both handlers. The click handler copies the current users into the editor and writes the
 * edited set back only when the dialog returns OK.
 */
using System;
using System.Windows.Forms;
using Melmeto.DirectoryServices.UI;
using Melmeto.Common.UI;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Licensing;

namespace Melmeto.Connectors.OutlookSettings.Conditions.Users
{
  public class UserConditionEditPanel:LinkLabel,IConditionControl
  {
    private Configuration _configuration;

    public UserConditionEditPanel(Configuration configuration)
    {
      Configuration=configuration;
      AutoSize=true;
      LayoutContent();
    }


    private void UserConditionEditPanel_Click(object sender, EventArgs e)
    {
      using (DirectoryEntrySetEditor editor = new DirectoryEntrySetEditor())
      {
        using (WaitCursor cursor = new WaitCursor())
        {
          // The editor starts from the current selection, so OK returns the full edited set and
          // cancelling leaves Users untouched.
          foreach (DirectoryServices.LocalDirectoryEntry entry in Configuration.Users)
            editor.DirectoryEntrySet.Add(entry);
          editor.Text = "Select user(s)";
          editor.SearchType = "Mail User:";
          editor.Filter = DirectoryServices.StandardQueries.SignatureManagerUser;
          editor.StartPosition = FormStartPosition.CenterParent;
          if (editor.ShowDialog() == DialogResult.OK)
            Configuration.Users = editor.DirectoryEntrySet;
        }
      }
    }


    private Configuration Configuration
    {
      get
      {
        return _configuration;
      }
      set
      {
        // Handlers are detached from the old configuration before the field changes, so a
        // reassigned or dropped panel no longer reacts to, or edits, the previous object.
        if (Configuration != null)
        {
          Configuration.PPEObjectContentChanged -= Configuration_PPEObjectContentChanged;
          Click -= this.UserConditionEditPanel_Click;
        }
        _configuration = value;
        if (Configuration != null)
        {
          Configuration.PPEObjectContentChanged += Configuration_PPEObjectContentChanged;
          Click += this.UserConditionEditPanel_Click;
        }
      }
    }

    private string UserList
    {
      get
      {
        return "are in the following list: "+LocalDirectoryEntryPresentation.SetToString(Configuration.Users);
      }
    }



    private void LayoutContent()
    {
      if(Configuration!=null)
      {
        if(Configuration.Users.IsEmptySet)
        {
          Text="are contained in a list of Mail Users";
          // Characters 27 to 36 of this 37-character text are 'Mail Users', so only those two
          // words act as the link.
          LinkArea=new LinkArea(27,10);
        }
        else
        {
          Text=UserList;
          // The prefix 'are in the following list: ' is 27 characters, so the link covers exactly
          // the formatted user list after it.
          LinkArea=new LinkArea(27,Text.Length-27);
        }
      }
    }

    private void Configuration_PPEObjectContentChanged(object sender, EventArgs args)
    {
      LayoutContent();
    }

    #region IConditionControl Members

    public void Drop()
    {
      Configuration=null;
    }

    #endregion
  }
}
