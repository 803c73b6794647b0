/*
 * Builds and lays out a grid diagram of a policy audit trail applied to an Outlook user, with one
 * row group per audit item and columns for the flow, each output signature, the OWA signature and
 * the mail-format options. PerformDiagramLayout drives a fixed sequence. CreatePlaceholders makes
 * the empty grid, AddOutlookUserToDiagram fills cells with shapes and horizontal connectors, and
 * AddExtraDetails prepends a caption column. LayoutControls then computes bounds, from which
 * AddConnectors and AddActions place links and action buttons. The column fields set in
 * CreatePlaceholders are shared by the later steps and reset in Clear.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Melmeto.Common.UI;
using Melmeto.Common.UI.Diagram;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.PipelineElements;
using StartElement = Melmeto.PolicyProcessingEngine.PipelineElements.StartElement;
using Melmeto.Diagnostics;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.FlowDiagram
{
    /// <summary>
    /// Positions come from build order. Before AddExtraDetails, column 0 holds the start and result
    /// flow and the output signatures start at column 1, followed by the OWA and mail-format
    /// columns when present. Afterwards a caption column sits in front of them all.
    /// </summary>
    class FlowDiagram : Diagram
    {
        /// <summary>
        /// Each entry becomes one row group, in list order. The start shape always goes into the
        /// first group and the result shapes into the last, so the start item is expected first and
        /// the ResultAuditItem last.
        /// </summary>
        public List<AuditItem> AuditTrail { get; set; }
        public OutlookUser OriginalOutlookUser { get; set; }
        /// <summary>
        /// Decides the column layout. Its Signatures count, OWASignature and Options decide which
        /// columns exist, and the order of its signatures maps each signature to a column.
        /// </summary>
        public OutlookUser OutputOutlookUser { get; set; }

        /// <summary>
        /// Column of the first output signature; the signature at list position i sits at this
        /// column's Index plus i.
        /// </summary>
        private Column firstSignatureColumn;
        private Column owaSignatureColumn;
        private Column mailFormatOptionsColumn;

        /// <summary>
        /// Gray at alpha 150 of 255, used for horizontal action-to-target connectors and for
        /// vertical connectors outside the first two columns.
        /// </summary>
        private Color altConnectorColor = Color.FromArgb(150, Color.Gray);

        public FlowDiagram()
        {
        }

        /// <summary>
        /// Builds the empty grid. Columns are all added first, so every row created afterwards gets
        /// one cell per column, and each cell is registered in both its row and its column. An
        /// audit item with an empty PolicyAuditTrail still gets one row.
        /// </summary>
        private void CreatePlaceholders()
        {
            ColumnGroup startColumnGroup = new ColumnGroup(this);
            Column startColumn = new Column(this, startColumnGroup);
            Columns.Add(startColumn);
            startColumnGroup.Add(startColumn);
            ColumnGroups.Add(startColumnGroup);

            // Always at least 1, so the test below always passes and a signature column exists
            // even when the user has no signatures; that spare column then gets no header label.
            int signaturesCount = Math.Max(OutputOutlookUser.Signatures.Count, 1);
            if (signaturesCount > 0)
            {
                ColumnGroup columnGroup = new ColumnGroup(this);
                for (int i = 0; i < signaturesCount; i++)
                {
                    Column column = new Column(this, columnGroup);
                    column.MarginLeft = column.MarginRight = 3;
                    Columns.Add(column);
                    columnGroup.Add(column);
                }

                ColumnGroups.Add(columnGroup);

                // Columns[1] is the first signature column only when Columns held nothing but the
                // start column on entry, that is, when the grid was empty as this method began.
                firstSignatureColumn = Columns[1];
            }

            if (OutputOutlookUser.OWASignature != null)
            {
                ColumnGroup owaColumnGroup = new ColumnGroup(this);
                owaSignatureColumn = new Column(this, owaColumnGroup);
                owaSignatureColumn.MarginLeft = owaSignatureColumn.MarginRight = 3;
                Columns.Add(owaSignatureColumn);
                owaColumnGroup.Add(owaSignatureColumn);

                ColumnGroups.Add(owaColumnGroup);
            }

            if (OutputOutlookUser.Options != null)
            {
                ColumnGroup mailFormatColumnGroup = new ColumnGroup(this);
                mailFormatOptionsColumn = new Column(this, mailFormatColumnGroup);
                mailFormatOptionsColumn.MarginLeft = mailFormatOptionsColumn.MarginRight = 3;
                Columns.Add(mailFormatOptionsColumn);
                mailFormatColumnGroup.Add(mailFormatOptionsColumn);

                ColumnGroups.Add(mailFormatColumnGroup);
            }

            bool first = true;

            foreach (AuditItem auditItem in AuditTrail)
            {
                RowGroup rowGroup = new RowGroup(this);
                // The tag links the group to its policy so it can be found later by Policy.Id.
                // Items without a policy leave it null, which AddExtraDetails reads as a group
                // without a caption.
                rowGroup.Tag = auditItem.PolicyImplementation;
                RowGroups.Add(rowGroup);

                // One row per pipeline element, so element k of the trail can later go into row k
                // of the group; for example, a trail of 4 elements gives 4 rows and an empty trail
                // gives 1.
                for (int i = 0; i < Math.Max(auditItem.PolicyAuditTrail.Count, 1); i++)
                {
                    Row row = new Row(this, rowGroup);

                    for (int j = 0; j < Columns.Count; j++)
                    {
                        Cell cell = new Cell(this, row, Columns[j]);
                        Columns[j].Add(cell);
                        row.Add(cell);
                    }

                    // Only the first row of the whole diagram gets the column header labels; index
                    // + 1 relies on the signature columns starting right after the start column.
                    if (first)
                    {
                        //output
                        for (int index = 0; index < signaturesCount; index++)
                        {
                            if (OutputOutlookUser.Signatures.Count > index)
                            {
                                row[index + 1].Shape =
                                    new LabelShape(
                                        this, 
                                        row[index + 1], 
                                        String.Format("Signature{0}{1}", Environment.NewLine, OutputOutlookUser.Signatures[index].Options.Name));
                            }
                        }

                        if (owaSignatureColumn != null)
                        {
                            row[owaSignatureColumn].Shape =
                                new LabelShape(
                                    this, 
                                    row[owaSignatureColumn],
                                    String.Format("OWA{0}Signature", Environment.NewLine));
                        }

                        if (mailFormatOptionsColumn != null)
                        {
                            row[mailFormatOptionsColumn].Shape =
                                  new LabelShape(
                                        this,
                                        row[mailFormatOptionsColumn],
                                        String.Format("Mail Format{0}Options", Environment.NewLine));
                        }

                        first = false;
                    }

                    rowGroup.Add(row);
                    Rows.Add(row);
                }
            }
        }

        /// <summary>
        /// Matches SequenceId against the output user's signatures and offsets from
        /// firstSignatureColumn by the matched signature's list position. For example, a match at
        /// position 2 with the first signature column at Index 1 gives cell 3 of the row. Returns
        /// null when no output signature has that SequenceId.
        /// </summary>
        private Cell GetSignatureCell(Row row, Signature signature)
        {
            foreach (Signature sig in OutputOutlookUser.Signatures)
            {
               if(sig.SequenceId.Equals(signature.SequenceId))
               {
                   return row[firstSignatureColumn.Index + OutputOutlookUser.Signatures.IndexOf(sig)];
               }
            }
            return null;
        }

        /// <summary>
        /// Items without a policy are either the final result, drawn in the first row of the last
        /// row group, or the start, drawn in the very first cell. Policy items draw element k of
        /// their trail in row k of the group tagged with the same Policy.Id. This runs before
        /// AddExtraDetails, so row[0] still means the start column here.
        /// </summary>
        private void AddOutlookUserToDiagram()
        {
            foreach (AuditItem auditItem in AuditTrail)
            {
                if (auditItem.PolicyImplementation == null)
                {
                    ResultAuditItem resultAuditItem = auditItem as ResultAuditItem;
                    
                    if (resultAuditItem != null)
                    {
                        OutlookUserElement outlookUser = new OutlookUserElement(OutputOutlookUser);

                        // Column 0 of this row is the start column, which receives the finish or
                        // error shape.
                        Cell emailCell = RowGroups[RowGroups.Count - 1][0][0];
                        Cell owaSignatureCell = null;

                        if (owaSignatureColumn != null)
                        {
                            owaSignatureCell = RowGroups[RowGroups.Count - 1][0][owaSignatureColumn];
                        }

                        Cell mailOptionsCell = null;

                        if (mailFormatOptionsColumn != null)
                        {
                            mailOptionsCell = RowGroups[RowGroups.Count - 1][0][mailFormatOptionsColumn];
                        }

                        // An error result shows an ErrorShape and leaves the signature cells
                        // without final shapes. Otherwise a FinishShape is drawn and each output
                        // signature is placed left to right from firstSignatureColumn.
                        if (resultAuditItem.Operation.CurrentState == Operation.State.Error)
                        {
                            emailCell.Shape = new ErrorShape(this, emailCell, outlookUser, resultAuditItem);
                        }
                        else
                        {
                            emailCell.Shape = new FinishShape(this, emailCell, outlookUser);
                        }

                        int index = firstSignatureColumn.Index;
                        if (resultAuditItem.Operation != null &&
                            resultAuditItem.Operation.CurrentState != Operation.State.Error)
                        {
                            foreach (Signature signature in OutputOutlookUser.Signatures)
                            {
                                Cell cell = RowGroups[RowGroups.Count - 1][0][index];
                                cell.Shape = new SignatureShape(this, cell, outlookUser, signature);

                                index++;
                            }
                        }

                        // The OWA and mail-format results are drawn whatever the operation state.
                        if (owaSignatureCell != null)
                        {
                            owaSignatureCell.Shape = new OWASignatureShape(this, owaSignatureCell, outlookUser, OutputOutlookUser.OWASignature);
                        }

                        if (mailOptionsCell != null)
                        {
                            mailOptionsCell.Shape = new MailOptionsShape(this, mailOptionsCell, outlookUser, OutputOutlookUser.Options);
                        }

                    }
                    else if (auditItem.PolicyAuditTrail.Count > 0)
                    {
                        // Only a trail whose first element is a StartElement produces the input
                        // shape; any other leading element adds nothing.
                        StartElement startElement = auditItem.PolicyAuditTrail[0] as StartElement;

                        if (startElement != null)
                        {
                            Cell cell = RowGroups[0][0][0];
                            cell.Shape = new InputShape(this, cell, startElement, OutputOutlookUser);
                            
                        }
                    }
                }
                else
                {
                    // Finds the group CreatePlaceholders made for this policy by comparing
                    // Policy.Id; groups tagged null belong to the start and result items and are
                    // skipped. If two audit items share a Policy.Id, both resolve to the first
                    // such group.
                    RowGroup rowGroup = null;
                    foreach (RowGroup rg in RowGroups)
                    {
                        if (rg.Tag == null) continue;

                        if (((PolicyImplementation)rg.Tag).Policy.Id.Equals(auditItem.PolicyImplementation.Policy.Id))
                        {
                            rowGroup = rg;
                            break;
                        }
                    }

                    // index advances by one for each recognised element type. Each row reads the
                    // element at rowIndex, so an element of any other type leaves its row empty
                    // without shifting later rows.
                    int index = 0;
                    List<PipelineElement> policyAuditTrail = auditItem.PolicyAuditTrail;

                    for (int rowIndex = 0; rowIndex < policyAuditTrail.Count; rowIndex++)
                    {
                        PipelineElement pipelineElement = policyAuditTrail[rowIndex];

                        // The group has exactly one row per trail element from CreatePlaceholders,
                        // so rowIndex names a row that exists in the matching group.
                        Row row = rowGroup[rowIndex];

                        Cell cell = row[0];

                        Cell owaSignatureCell = null;

                        if (owaSignatureColumn != null)
                        {
                            owaSignatureCell = row[owaSignatureColumn];
                        }

                        Cell mailOptionsCell = null;

                        if (mailFormatOptionsColumn != null)
                        {
                            mailOptionsCell = row[mailFormatOptionsColumn];
                        }

                        // Each recognised element gets a shape in the flow column. Apply elements
                        // also draw the applied item in its target column of the same row, plus a
                        // horizontal connector to it that is laid out later in AddConnectors, once
                        // bounds exist.
                        if (pipelineElement is DecisionElement)
                        {
                            DecisionElement decisionElement = pipelineElement as DecisionElement;

                            index++;

                            // An exception decision is drawn as an exclusion, and
                            // AddVerticalConnector later reverses its Yes and No routing as well.
                            if (decisionElement.Exception)
                            {
                                cell.Shape = new ExclusionShape(this, cell, pipelineElement);
                            }
                            else
                            {
                                cell.Shape = new ConditionShape(this, cell, pipelineElement);
                            }
                        }
                        else if (pipelineElement is DateApplicabilityElement)
                        {
                            index++;

                            cell.Shape = new DateApplicabilityShape(this, cell, pipelineElement);
                        }
                        else if (pipelineElement is ApplySignatureElement)
                        {
                            index++;

                            ApplySignatureElement applySignatureElement = pipelineElement as ApplySignatureElement;

                            cell.Shape = new ApplySignatureShape(this, cell, pipelineElement);

                            Cell signatureCell = GetSignatureCell(row, applySignatureElement.Signature);

                            signatureCell.Shape = new SignatureShape(this, signatureCell, pipelineElement, applySignatureElement.Signature);

                            Connectors.Add(new FlowConnector(this, ConnectorOrientation.Horizontal, cell, signatureCell, true, altConnectorColor));
                        }
                        else if (pipelineElement is ApplyOWASignatureElement)
                        {
                            index++;

                            ApplyOWASignatureElement applyOWASignatureElement = pipelineElement as ApplyOWASignatureElement;

                            cell.Shape = new ApplyOWASignatureShape(this, cell, pipelineElement);

                            owaSignatureCell.Shape = new OWASignatureShape(this, owaSignatureCell, pipelineElement, applyOWASignatureElement.OWASignature);

                            Connectors.Add(new FlowConnector(this, ConnectorOrientation.Horizontal, cell, owaSignatureCell, true, altConnectorColor));
                            // Only the OWA signature and mail-options actions mark the end of the
                            // previous value in their column; the campaign and disclaimer branches
                            // do not.
                            TerminatePreviousAction(typeof(OWASignatureShape), owaSignatureCell, pipelineElement);
                        }
                        else if (pipelineElement is ApplyCampaignElement)
                        {
                            index++;

                            ApplyCampaignElement applyCampaignElement = pipelineElement as ApplyCampaignElement;

                            cell.Shape = new ApplyCampaignShape(this, cell, pipelineElement, applyCampaignElement.CampaignTemplateName);

                            Cell signatureCell = GetSignatureCell(row, applyCampaignElement.Signature);

                            signatureCell.Shape = new SignatureShape(this, signatureCell, pipelineElement, applyCampaignElement.Signature);

                            Connectors.Add(new FlowConnector(this, ConnectorOrientation.Horizontal, cell, signatureCell, true, altConnectorColor));
                        }
                        else if (pipelineElement is ApplyOWACampaignElement)
                        {
                            index++;

                            ApplyOWACampaignElement applyOWACampaignElement = pipelineElement as ApplyOWACampaignElement;

                            cell.Shape = new ApplyOWACampaignShape(this, cell, pipelineElement, applyOWACampaignElement.CampaignTemplateName);

                            owaSignatureCell.Shape = new OWASignatureShape(this, owaSignatureCell, pipelineElement, applyOWACampaignElement.OWASignature);

                            Connectors.Add(new FlowConnector(this, ConnectorOrientation.Horizontal, cell, owaSignatureCell, true, altConnectorColor));
                        }
                        else if (pipelineElement is ApplyDisclaimerElement)
                        {
                            index++;

                            ApplyDisclaimerElement applyDisclaimerElement = pipelineElement as ApplyDisclaimerElement;
                            
                            cell.Shape = new ApplyDisclaimerShape(this, cell, pipelineElement, applyDisclaimerElement.DisclaimerTemplateName);

                            Cell signatureCell = GetSignatureCell(row, applyDisclaimerElement.Signature);
                            
                            signatureCell.Shape = new SignatureShape(this, signatureCell, pipelineElement, applyDisclaimerElement.Signature);

                            Connectors.Add(new FlowConnector(this, ConnectorOrientation.Horizontal, cell, signatureCell, true, altConnectorColor));
                        }
                        else if (pipelineElement is ApplyOWADisclaimerElement)
                        {
                            ApplyOWADisclaimerElement applyOWADisclaimerElement = pipelineElement as ApplyOWADisclaimerElement;
                            
                            index++;

                            cell.Shape = new ApplyOWADisclaimerShape(this, cell, pipelineElement, applyOWADisclaimerElement.DisclaimerTemplateName);

                            owaSignatureCell.Shape = new OWASignatureShape(this, owaSignatureCell, pipelineElement, applyOWADisclaimerElement.OWASignature);

                            Connectors.Add(new FlowConnector(this, ConnectorOrientation.Horizontal, cell, owaSignatureCell, true, altConnectorColor));
                        }
                        else if (pipelineElement is ApplyMailOptionsElement)
                        {
                            index++;
                            cell.Shape = new ApplyMailFormatOptionsShape(this, cell, pipelineElement);

                            mailOptionsCell.Shape = new MailOptionsShape(this, mailOptionsCell, pipelineElement, (pipelineElement as ApplyMailOptionsElement).OutlookUserOptions);

                            Connectors.Add(new FlowConnector(this, ConnectorOrientation.Horizontal, cell, mailOptionsCell, true, altConnectorColor));
                            TerminatePreviousAction(typeof(MailOptionsShape), mailOptionsCell, pipelineElement);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks up the column from the cell above startCell and stops at the nearest cell whose
        /// shape is exactly typeOfAction, since subclasses don't match. It then puts a
        /// TerminateShape in the cell just below that one. For example, startCell at position 5
        /// with a match at 2 places the TerminateShape at 3, while a match at 4 replaces
        /// startCell's own shape. Position 0, the header row, is never checked, and with no match
        /// nothing changes.
        /// </summary>
        private void TerminatePreviousAction(Type typeOfAction, Cell startCell, PipelineElement details)
        {
            for (int index = startCell.Column.IndexOf(startCell) - 1; index > 0; index--)
            {
                Cell upCell = startCell.Column[index];

                if (upCell.Shape != null && upCell.Shape.GetType().Equals(typeOfAction))
                {
                    Cell terminateCell = startCell.Column[index + 1];
                    terminateCell.Shape = new TerminateShape(this, terminateCell, details);

                    break;
                }
            }
        }

        /// <summary>
        /// Every row gets a new first cell, which shifts all existing cells one place right, so
        /// this must run after shapes are placed by position. In a policy group, the first row's
        /// cell gets a vertical caption with the policy name, and its RowSpan grows by one for each
        /// further row. For example, a group of 3 rows adds 2. Other groups get empty caption
        /// cells.
        /// </summary>
        private void AddExtraDetails()
        {
            ColumnGroup leftColumnGroup = new ColumnGroup(this);
            Column leftColumn = new Column(this, leftColumnGroup);
            leftColumn.MarginLeft = leftColumn.MarginRight = 0;
            leftColumnGroup.Add(leftColumn);

            ColumnGroups.Insert(0, leftColumnGroup);
            Columns.Insert(0, leftColumn);

            foreach (RowGroup grp in RowGroups)
            {
                bool isPolicyRowGroup = grp.Tag != null;

                Cell prevCell = null;
                foreach (Row row in grp)
                {
                    if (prevCell != null)
                    {
                        prevCell.RowSpan++;
                    }
                    Cell rowHeaderCell = new Cell(this, row, leftColumn);
                    row.Insert(0, rowHeaderCell);
                    leftColumn.Add(rowHeaderCell);

                    if (isPolicyRowGroup)
                    {
                        PolicyImplementation policyImplementation = grp.Tag as PolicyImplementation;
                        VerticalCaptionShape shape = new VerticalCaptionShape(this,
                                    rowHeaderCell, policyImplementation.Policy.GeneralInfo.Name);
                        shape.Tag = policyImplementation.Policy;

                        rowHeaderCell.Shape = shape;

                        prevCell = rowHeaderCell;

                        // Clearing the flag stops later rows of the group from getting captions of
                        // their own; instead they extend the first one.
                        isPolicyRowGroup = false;
                    }
                }
            }
        }

        /// <summary>
        /// Computes bounds in three passes. It goes through rows top to bottom with cells left to
        /// right, then through columns across all groups, and finally stretches spanning cells down
        /// over the rows they cover.
        /// </summary>
        private void LayoutControls()
        {
            DiagramSize = new SizeF(0, 0);

            PointF location = new PointF(0, 0);

            foreach (RowGroup rowGroup in RowGroups)
            {
                location.X = 0;

                PointF rowGroupLocation = new PointF(location.X, location.Y);
                SizeF rowGroupSize = new SizeF(0, 0);

                foreach (Row row in rowGroup)
                {
                    location.X = 0;

                    PointF rowLocation = new PointF(location.X, location.Y);
                    // A row's height includes both margins, while its cells get only Height and
                    // start below MarginTop. For example, MarginTop 2, Height 40 and MarginBottom
                    // 3 give a 45-high row whose cells start 2 below its top, with the next row
                    // starting 45 below.
                    SizeF rowSize = new SizeF(0, row.MarginTop + row.MarginBottom + row.Height);

                    location.Y += row.MarginTop;

                    foreach (Cell cell in row)
                    {
                        rowSize = new SizeF(
                            rowSize.Width + cell.Column.MarginLeft + cell.Column.Width + cell.Column.MarginRight, rowSize.Height);

                        location.X += cell.Column.MarginLeft;
                        cell.Bounds = new RectangleF(location, new SizeF(cell.Column.Width, cell.Row.Height));

                        location.X += cell.Column.Width;
                        location.X += cell.Column.MarginRight;
                    }

                    location.Y += row.MarginBottom + row.Height;

                    row.Bounds = new RectangleF(rowLocation, rowSize);
                    rowGroupSize.Height += row.Bounds.Height;
                    // Taken from the last row; every row has one cell per column, so all rows in a
                    // group share the same width.
                    rowGroupSize.Width = row.Bounds.Width;
                }

                rowGroup.Bounds = new RectangleF(rowGroupLocation, rowGroupSize);
                // The diagram is as wide as its widest group and as tall as all groups stacked.
                DiagramSize = new SizeF(
                    Math.Max(DiagramSize.Width, rowGroup.Bounds.Width),
                    DiagramSize.Height + rowGroup.Bounds.Height);
            }

            // X is not reset between column groups, so columns are laid out left to right across
            // the whole diagram, each spanning its full height.
            location = new PointF(0, 0);

            //calc columns size
            foreach (ColumnGroup columnGroup in ColumnGroups)
            {
                PointF columnGroupLocation = new PointF(location.X, location.Y);

                foreach (Column column in columnGroup)
                {
                    location.X += column.MarginLeft;
                    column.Bounds = new RectangleF(location, new SizeF(column.Width, DiagramSize.Height));

                    location.X += column.Width;
                    location.X += column.MarginRight;
                }

                columnGroup.Bounds = new RectangleF(columnGroupLocation, new SizeF(location.X - columnGroupLocation.X, DiagramSize.Height));
            }

            foreach (ColumnGroup columnGroup in ColumnGroups)
            {
                foreach (Column column in columnGroup)
                {
                    Cell prevCell = null;
                    int rowSpan = 0;

                    foreach (Cell cell in column)
                    {
                        // A spanning cell first grows to cover its own row's margins. Each
                        // following cell in the column then adds its row's full height, until
                        // rowSpan counts down to 1. For example, RowSpan 3 over rows of 2+40+3
                        // gives heights of 45, then 90, then 135, and the caption shape is resized
                        // to match each time.
                        if (cell.RowSpan > 1)
                        {
                            prevCell = cell;

                            prevCell.Bounds =
                                new RectangleF(
                                    prevCell.Bounds.X,
                                    prevCell.Bounds.Y - prevCell.Row.MarginTop,
                                    prevCell.Bounds.Width,
                                    prevCell.Row.MarginTop + prevCell.Bounds.Height + prevCell.Row.MarginBottom);

                            rowSpan = cell.RowSpan;
                        }
                        else if (rowSpan > 1)
                        {
                            prevCell.Bounds =
                              new RectangleF(
                                  prevCell.Bounds.X,
                                  prevCell.Bounds.Y,
                                  prevCell.Bounds.Width,
                                  cell.Row.MarginTop + cell.Bounds.Height + cell.Row.MarginBottom + prevCell.Bounds.Height);

                            VerticalCaptionShape shape = prevCell.Shape as VerticalCaptionShape;
                            if (shape != null)
                            {
                                shape.SetSize(prevCell.Bounds.Size);
                            }

                            rowSpan--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Skips column group 0, which after AddExtraDetails is the caption column. Within every
        /// other column, each shaped cell is joined to the nearest shaped cell above it; for
        /// example, shapes at rows 0, 2 and 5 get connectors from 0 to 2 and from 2 to 5.
        /// </summary>
        private void AddConnectors()
        {
            foreach (ColumnGroup columnGroup in ColumnGroups)
            {
                if (ColumnGroups.IndexOf(columnGroup) > 0)
                {
                    Cell topCell = null;
                    foreach (Column column in columnGroup)
                    {
                        foreach (Cell cell in column)
                        {
                            if (cell.Shape != null && topCell != null)
                            {
                                // The first two columns of Site.Columns use the default color, and
                                // later ones the muted altConnectorColor.
                                if (Site.Columns.IndexOf(column) > 1)
                                {
                                    AddVerticalConnector(topCell, cell, altConnectorColor);
                                }
                                else
                                {
                                    AddVerticalConnector(topCell, cell, Color.Empty);
                                }
                                topCell = cell;
                            }
                            if (topCell == null && cell.Shape != null)
                            {
                                topCell = cell;
                            }
                        }
                        topCell = null;
                    }
                }
            }

            // Horizontal connectors were created before any bounds existed, so they are laid out
            // only now, after LayoutControls; vertical ones were laid out as they were added.
            foreach (FlowConnector connector in Connectors)
            {
                if (connector.ConnectorOrientation == ConnectorOrientation.Horizontal)
                {
                    connector.PerformLayout();
                }
            }
        }

        /// <summary>
        /// Picks the route and anchor label from the top shape's element and lays the connector out
        /// at once. Nothing is drawn when the top shape is not a FlowShape or is a TerminateShape,
        /// so a terminated action has no link downward. A plain decision goes straight down on Yes
        /// and steps right on No, and an exception decision reverses this. A date check goes down
        /// when applicable and steps right when not, and any other element goes straight down
        /// unlabelled.
        /// </summary>
        private void AddVerticalConnector(Cell topCell, Cell bottomCell, Color connectorColor)
        {
            ConnectorOrientation connOrientation = ConnectorOrientation.Vertical;

            FlowShape topShape = topCell.Shape as FlowShape;
            if (topShape != null)
            {
                if (topShape is TerminateShape)
                {
                    return;
                }

                DecisionElement decisionElement = topShape.Element as DecisionElement;
                if (decisionElement != null)
                {
                    if (!decisionElement.Exception)
                    {
                        if (decisionElement.Result)
                        {
                            connOrientation = ConnectorOrientation.Vertical;
                            topShape.BottomAnchor.Text = "Yes";
                        }
                        else
                        {
                            connOrientation = ConnectorOrientation.VerticalStepRight;
                            topShape.RightAnchor.Text = "No";
                        }
                    }
                    else
                    {
                        if (decisionElement.Result)
                        {
                            connOrientation = ConnectorOrientation.VerticalStepRight;
                            topShape.RightAnchor.Text = "Yes";
                        }
                        else
                        {
                            connOrientation = ConnectorOrientation.Vertical;
                            topShape.BottomAnchor.Text = "No";
                        }
                    }
                }

                DateApplicabilityElement dateApplicabilityElement = topShape.Element as DateApplicabilityElement;
                if (dateApplicabilityElement != null)
                {
                    if (dateApplicabilityElement.IsApplicable)
                    {
                        connOrientation = ConnectorOrientation.Vertical;
                        topShape.BottomAnchor.Text = "Yes";
                    }
                    else
                    {
                        connOrientation = ConnectorOrientation.VerticalStepRight;
                        topShape.RightAnchor.Text = "No";
                    }
                }

                FlowConnector connector =
                    new FlowConnector(this, connOrientation, topCell, bottomCell, true, connectorColor);
                connector.PerformLayout();
                Connectors.Add(connector);
            }
        }

        /// <summary>
        /// Rebuilds the action list from the laid-out cells, and the fixed order of the image adds
        /// sets each image's position in ActionImages. Each shape is centred in its cell, and its
        /// actions are placed at GridLocation from the shape's top-left, then passed through
        /// Convert. For example, a cell at X 100 and 80 wide holding a 40-wide shape puts the
        /// shape's left edge at 120, so GridLocation.X 5 gives 125.
        /// </summary>
        private void AddActions()
        {
            Actions.Clear();
            ActionImages.Clear();
            ActionImages.Add(IconLibrary.ToSmallBitmap(Resources.Icons.View));
            ActionImages.Add(IconLibrary.ToSmallBitmap(Resources.Icons.Conditions));
            ActionImages.Add(IconLibrary.ToSmallBitmap(Resources.Icons.Exclusions));
            ActionImages.Add(IconLibrary.ToSmallBitmap(Melmeto.Diagnostics.Resources.Icons.Information));
            ActionImages.Add(IconLibrary.ToSmallBitmap(Melmeto.Diagnostics.Resources.Icons.Warning));
            ActionImages.Add(IconLibrary.ToSmallBitmap(Melmeto.Diagnostics.Resources.Icons.Error));

            foreach (RowGroup rowGroup in RowGroups)
            {
                foreach (Row row in rowGroup)
                {
                    foreach (Cell cell in row)
                    {
                        if (cell.Shape == null)
                        {
                            continue;
                        }

                        foreach (ShapeAction action in cell.Shape.Actions)
                        {
                            action.Location = Convert(
                                new PointF(
                                    cell.Bounds.X + cell.Bounds.Width / 2 - cell.Shape.Size.Width / 2 + action.GridLocation.X,
                                    cell.Bounds.Y + cell.Bounds.Height / 2 - cell.Shape.Size.Height / 2 + action.GridLocation.Y));
                            Actions.Add(action);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Expects AuditTrail and OutputOutlookUser to be set and the grid to be empty. Order
        /// matters: shapes are placed by column position before AddExtraDetails shifts the columns,
        /// and bounds must exist before connectors and actions are positioned. Layout is suspended
        /// while sizes change, so it is applied once at ResumeLayout.
        /// </summary>
        public override void PerformDiagramLayout()
        {
            CreatePlaceholders();
            AddOutlookUserToDiagram();
            NormalizeDiagram();
            AddExtraDetails();

            SuspendLayout();

            AutoScrollOffset = Point.Empty;
            LayoutControls();
            AddConnectors();
            AddActions();

            Size = GetPreferredSize(Size);
     
            ResumeLayout(true);
            Invalidate();
        }

        /// <summary>
        /// CreatePlaceholders assigns the OWA and mail-format columns only when the output user has
        /// those parts. Without this reset, a column from the previous build would stay referenced
        /// and pass the non-null checks.
        /// </summary>
        public override void Clear()
        {
            firstSignatureColumn = null;
            owaSignatureColumn = null;
            mailFormatOptionsColumn = null;

            base.Clear();
        }
    }
}
