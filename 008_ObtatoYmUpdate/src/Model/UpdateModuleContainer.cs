/*
 * Holds the product's module collection and exposes three bindable lists built from it: visible
 * modules not yet installed, installed modules, and update modules not above the required level,
 * wrapped for replacement. The constructor passes the update modules to
 * HiddenModuleList.Deserialize before the first Refresh, so whatever that call sets on them is in
 * place when Refresh filters on IsVisible. Refresh builds new collections rather than clearing the
 * old ones, then raises PropertyChanged for each so bindings switch to the new instances.
 * InitializeSelection sets the default check marks, and SaveHiddenState hands the modules back to
 * HiddenModuleList.Serialize.
 */
namespace Obtato.YmUpdate.Model {
  using System;
  using System.Collections.ObjectModel;
  using System.ComponentModel;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using Obtato.IxroTo;
  using Obtato.IxroTo.BizLogic.OnlineUpdate;
  using Obtato.IxroTo.BizLogic.ProductApp;
  using Obtato.IxroTo.Controls;
  using Obtato.YmWorkflow.UpdateFireworks;

  /// <summary>
  /// アプリケーションモジュールデータソースコンテナ
  /// </summary>
  public class UpdateModuleContainer : INotifyPropertyChanged {
    // ========================================================================
    // フィールド
    // ========================================================================
    private Func<bool, object, bool> _validationForUninstalled;


    // ========================================================================
    // プロパティ
    // ========================================================================
    /// <summary>
    /// Productが保持するモジュール一覧
    /// </summary>
    public ProductModuleCollection Source { get; private set; }

    /// <summary>
    /// 未インストールのモジュールリスト
    /// </summary>
    public ObservableCollection<UpdateModuleInfo> Uninstalled { get; private set; }

    /// <summary>
    /// インストール済みのモジュールリスト
    /// </summary>
    public ObservableCollection<InstalledModuleInfo> Installed { get; private set; }

    /// <summary>
    /// 再インストールリスト
    /// </summary>
    public ObservableCollection<EditableDisplayModuleInfo> Editable { get; private set; }

    /// <summary>
    /// 非表示モジュールリスト
    /// </summary>
    private HiddenModuleList HiddenModuleList { get; set; }


    #region INotifyPropertyChanged メンバ

    public event PropertyChangedEventHandler PropertyChanged;
    #endregion


    // ========================================================================
    // コンストラクタ
    // ========================================================================
    /// <summary>
    /// Initializes a new instance of the <see cref="UpdateModuleContainer"/> class.
    /// </summary>
    /// <param name="source">
    /// source
    /// </param><param name="product">
    /// product
    /// </param><param name="validationForUninstalled">
    /// validationForUninstalled
    /// </param>
    public UpdateModuleContainer(ProductModuleCollection source, ProductInfo product, Func<bool, object, bool> validationForUninstalled) {
      // Kept so that every Refresh can build a CheckingCommand for each uninstalled item.
      this._validationForUninstalled = validationForUninstalled;
      this.Source = source;

      this.HiddenModuleList = new HiddenModuleList(product);

      // Order matters: Source and HiddenModuleList must already be set, and hidden state must be
      // applied before Refresh reads IsVisible.
      this.RestoreHiddenState();
      this.Refresh();
    }


    // ========================================================================
    // インスタンスメソッド
    // ========================================================================
    /// <summary>
    /// 未インストールリストを選択状態にする
    /// </summary>
    /// <param name="userSegment">
    /// セグメント
    /// </param>
    public void InitializeSelection(Segment userSegment) {
      // Modules with segment M take priority. If there are any, only those are checked and every
      // other item keeps its IsSelected. For example, with three items of which one is M, only
      // that one becomes true.
      var lockedUpdates = this.Uninstalled.Where(m => m.Segment == Segment.M);

      if (0 < lockedUpdates.Count()) {
        // バージョンを上げる必要がある更新は優先してすべて自動で選択状態にする
        foreach (var item in lockedUpdates) {
          item.IsSelected = true;
        }
      }
      else {
        // 選択状態にする
        foreach (var item in this.Uninstalled) {
          // Without M modules, every item is assigned true or false. It is checked only when it is
          // installable for the user's segment and IsMoreThanRequired holds.
          item.IsSelected = item.IsInstallableSegment(userSegment) && item.IsMoreThanRequired;
        }
      }
    }

    public void Refresh() {
      // The module sequence is fetched from Source again on each call and feeds both the visible
      // list and Editable.
      var updateModules = this.Source.ToUninstallModules().UpdateModules;

      //非表示には表示しない
      this.Uninstalled = new ObservableCollection<UpdateModuleInfo>(updateModules.Where(m => m.IsVisible));
      foreach (var item in this.Uninstalled) {
        // Each Refresh gives every listed item a new command built on the stored validation
        // delegate.
        item.Checking = new CheckingCommand(this._validationForUninstalled, item);
      }

      this.Installed = new ObservableCollection<InstalledModuleInfo>(this.Source.ToInstalledModulesList());

      //入替候補のモジュール
      var editable = updateModules.Where(m => !m.IsMoreThanRequired);
      this.Editable = new ObservableCollection<EditableDisplayModuleInfo>(editable.Select(m => new EditableDisplayModuleInfo(m)));

      // The properties are replaced rather than changed in place, so these notifications are what
      // make bound views see the new lists.
      this.OnPropertyChanged("Uninstalled");
      this.OnPropertyChanged("Installed");
      this.OnPropertyChanged("Editable");
    }

    public void SaveHiddenState() {
      var updateModules = this.Source.ToUninstallModules().UpdateModules;
      // Passes the modules freshly fetched from Source, so the stored state reflects their current
      // values.
      this.HiddenModuleList.Serialize(updateModules);
    }
    public void RestoreHiddenState() {
      var updateModules = this.Source.ToUninstallModules().UpdateModules;
      this.HiddenModuleList.Deserialize(updateModules);
    }

    protected virtual void OnPropertyChanged(string propertyName) {
      // With no subscribers the event is null, so it is raised only when at least one handler is
      // attached.
      if (null != PropertyChanged) {
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }
  }
}
