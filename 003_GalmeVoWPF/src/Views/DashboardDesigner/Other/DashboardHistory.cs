using System;
using System.Collections.Generic;
using GalmeVo.WPF.Presentation.MainPage;
using PrinoVia.Helpers;
using CalvoVia.Appearance;
using CalvoVia.Controls;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.Server;

namespace GalmeVo.WPF.Views.DashboardDesigner.Other;

/// <summary>
/// One undo-history entry; only the fields relevant to its HistoryWork are filled.
/// </summary>
public class DashboardHistory
{
    public DashboardHistory(DashboardHistoryWork _historyWork, string page, bool changed)
    {
        HistoryWork = _historyWork;
        Page = page;
        WasChanged = changed;
    }

    /// <summary>
    /// Gibt den Verlauf an (Verschieben,Löschen,usw.)
    /// </summary>
    public DashboardHistoryWork HistoryWork { get; private set; }

    /// <summary>
    /// Gibt an ob während des Verlaufs das Dashboard Geändert wurde 
    /// </summary>
    public bool WasChanged { get; set; }

    /// <summary>
    /// Gibt die Page an auf der sich das Objekt befindet 
    /// </summary>
    public string? Page { get; set; }

    /// <summary>
    /// Gibt den UUid des PresObj an 
    /// </summary>
    public string? Uid { get; set; }

    /// <summary>
    /// Gibt der Typ des PresObj an 
    /// </summary>
    public PresBaseObj.EObjectType ObjectType { get; set; }

    /// <summary>
    /// Gibt den Namen des erstellten StarObj an
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// Gibt den StarObj an 
    /// </summary>
    public List<StarObj>? StarObjs { get; private set; }

    /// <summary>
    /// Gibt den Text der Objekte an 
    /// </summary>
    public string? ObjectText { get; set; }

    /// <summary>
    /// Gibt den Namen der Objekt an 
    /// </summary>
    public string? ObjectName { get; set; }

    /// <summary>
    /// Gibt den UID-Namen der Gruppe
    /// </summary>
    public string? RadioButtonGroupId { get; set; }

    /// <summary>
    /// Gibt die Werte der Elemente im GridElementObj wieder
    /// </summary>
    public List<string>? Captions { get; set; }

    /// <summary>
    /// Die Pfaden zum SourceFE der Bildern übergibt
    /// </summary>
    public string? PathData { get; set; }

    /// <summary>
    ///  Der Templatename der geändert wurde
    /// </summary>
    public string? TemplateKey { get; set; }

    /// <summary>
    /// Die Position und Größe der Objekte in der Arbeitsbereich übergibt 
    /// </summary>
    public List<ObjectData>? ObjectDatas { get; private set; }

    /// <summary>
    /// Die Actions der Objekte übergibt 
    /// </summary>
    public List<ServerAction>? ServerActions { get; private set; }

    /// <summary>
    /// Das PresAppearance eines Objekts übergibt 
    /// </summary>
    public PresAppearance? PresAppearance { get; set; }

    /// <summary>
    /// Die veränderten Uuids in der Action-List nach dem Löschen übergibt 
    /// </summary>
    public List<string>? ListeModifiedUuids { get; private set; }

    /// <summary>
    /// Das RenameExtend eines Objekts übergibt 
    /// </summary>
    public List<RenameExtend>? RenameExtends { get; private set; }

    /// <summary>
    /// Die gespeicherten Font Daten übergibt
    /// </summary>
    public ObjectFont?  ObjectFont { get; set; }

    /// <summary>
    /// Die StarDim die in einem CommonStarObj übergibt 
    /// </summary>
    public StarDim? StarDim { get; set; }

    /// <summary>
    /// Die PresItemInfos eines StarObj übergibt 
    /// </summary>
    public PresItemInfos? PresItemInfos { get; set; }

    /// <summary>
    /// Gibt an ob der ElementsEditor-Button im EditTemplate Objekt angezeigt werden soll
    /// </summary>
    public bool ShowElementsButton { get; set; }

    /// <summary>
    /// Übergibt den Type eines StarObj
    /// </summary>
    public Type? Type { get; set; }

    /// <summary>
    /// Die gespeicherten ImageBaseObj übergibt
    /// </summary>
    public ImageBaseObj? ImageBase { get; set; }

    /// <summary>
    /// Stored as a protobuf clone through Add(GridInfo), so later grid edits don't alter the entry.
    /// </summary>
    public GridInfo? GridInfo { get; set; }

    /// <summary>
    /// Display text for the entry, e.g. the count of objects reset by a template deletion.
    /// </summary>
    public string? InfoText { get; set; }

    /// <summary>
    /// Die gelöschten Actions nach der Checkbox übergibt. 
    /// </summary>
    public List<RemovedAction>? RemovedActions { get; set; }

    /// <summary>
    /// Collections are created lazily, so each list stays null until its first add.
    /// </summary>
    public void AddRange(IEnumerable<ServerAction> actions)
    {
        ServerActions ??= [];
        ServerActions.AddRange(actions);
    }

    public void Add(RenameExtend extend)
    {
        RenameExtends ??= [];
        RenameExtends.Add(extend);
    }

    public void Add(ObjectData objectData)
    {
        ObjectDatas ??= [];
        ObjectDatas.Add(objectData);
    }

    public void Add(string uuid)
    {
        ListeModifiedUuids ??= [];
        ListeModifiedUuids.Add(uuid);
    }

    public void Add(StarObj starObj)
    {
        StarObjs ??= [];
        StarObjs.Add(starObj);
    }

    public void Add(GridInfo gridInfo)
    {
        GridInfo = ProtobufHelper.Clone<GridInfo>(gridInfo);
    }

    public void Add(RemovedAction removedAction)
    {
        RemovedActions ??= [];
        RemovedActions.Add(removedAction);
    }
}
