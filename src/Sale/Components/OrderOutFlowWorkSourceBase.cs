/*
 * Picker dialog over a work source list. It preselects the entries already flagged as selected,
 * hides the standard Accept and Cancel buttons, and reports the choice through IViewService. Add
 * returns a tuple of true, the chosen target and the selected entry IDs, and Close returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Authorization;

using AvalancheX;
using AvalancheX.Client.Interfaces;
using AvalancheX.WasmClient.Components;
using VECTONX.Library.Contact;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Components;

public class OrderOutFlowWorkSourceBase : FormBase
{
    [Inject]
    public IViewService ViewService { get; set; }

    [Parameter]
    public WorkSourceDial WorkSourceList { get; set; }

    [Parameter]
    public string[] TargetList { get; set; } = Array.Empty<string>();

    [Parameter]
    public string Title { get; set; } = string.Empty;

    protected IReadOnlyList<object> SelectedWorkSourceList = Array.Empty<object>();


    protected override void OnInitialized()
    {
        IsAcceptButtonVisible = IsCancelButtonVisible = false;

        // The selection starts from the entries already flagged as selected; without a list it is empty.
        SelectedWorkSourceList = WorkSourceList?.Where(i => i.IsSelected).ToArray() ?? Array.Empty<object>();

        Text = Title;

        base.OnInitialized();
    }


    /// <summary>
    /// Adding needs a list that is not read-only, a target found in TargetList and fewer than four
    /// selected entries. For example, three selected still allow Add, while four block it.
    /// </summary>
    protected bool CanAdd(string target) => WorkSourceList != null && !WorkSourceList.IsReadOnly && TargetList?.Any(p => p == target) == true && SelectedWorkSourceList.Count() < 4;

    /// <summary>
    /// The selection is cast to WorkSourceEntry, so it must hold only such entries, and only their
    /// IDs are passed back.
    /// </summary>
    protected void Add(string target) => ViewService.SetResult(new ValueTuple<bool, string, int[]>(true, target, SelectedWorkSourceList.Cast<WorkSourceEntry>().Select(i => i.ID).ToArray()));

    protected void Close() => ViewService.SetResult(null);    
}
