/*
 * Holds the shared state of the license activation wizard: the selected product, the process type
 * and activation status derived from it, a working flag, a computed title and the product list to
 * display. Assigning CurrentProduct runs UpdateStatus, which derives ProductName, Type and Status
 * from the product's activation status; ProductName and Type changes also announce Title. Begin,
 * then Commit or Cancel, bracket one activation run through IsWorking. InitializeProductItems
 * loads the full item list, and OnProductVisibleChanged rebuilds ViewProductItems from it whenever
 * a visibility flag changes, grouping items by product in a fixed priority order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Obtato.IxroTo.BizLogic.Activation;
using Obtato.YmActivate.Mvvm;
using Obtato.YmActivate.Wizard.ViewModel;
using Obtato.IxroTo.BizLogic.ProductApp;
using Obtato.IxroTo.Def;

namespace Obtato.YmActivate.Wizard.Model
{
  public class WizardContext : ObservableObject
  {
    #region Filed

    /// <summary>
    /// Fixed display order of product groups; both item queries start from this table, so items
    /// whose product is not listed here are never shown.
    /// </summary>
    private Dictionary<Products, int> _priority = new Dictionary<Products, int>() 
      {
        { Products.Ftp, 1 }, { Products.ToShin, 2 }, { Products.Sangyo, 3 }, { Products.Kyuyo, 4 }, { Products.Animo, 5 }
      };
    private bool _existMultiVersionProduct;
    private bool _allProductVisible;
    private bool _errorProductVisible;
    private ObservableCollection<ProductItem> _productItems = new ObservableCollection<ProductItem>();
    /// <summary>
    /// Filtered, ordered subset for display; it is cleared and refilled in place, so
    /// ViewProductItems always returns the same instance.
    /// </summary>
    private ObservableCollection<ProductItem> _viewProductItems = new ObservableCollection<ProductItem>();
    private ProductInfo _currentProductInfo;
    private bool _isWorking;
    private string _productName;
    private ViewModel.ProcessType _type;
    private ViewModel.ActivationStatus _status;
    private ViewModel.ActivationMethod _lastActivationMethod;
    private bool _canAutoActivation;
    private string _title;

    #endregion

    public WizardContext()
    {
      this.Mode = Wizard.ViewModel.LaunchMode.Standalone;
      this.ProductName = string.Empty;
      this.Type = ViewModel.ProcessType.None;
      this.Status = ViewModel.ActivationStatus.Unactivated;
      this.LastActivationMethod = ViewModel.ActivationMethod.None;
      this.IsWorking = false;
      this.CanAutoActivation = true;
    }

    /// <summary>
    /// Plain auto-property with no change notification.
    /// </summary>
    public ViewModel.LaunchMode Mode
    {
      get;
      set;
    }

    public ObservableCollection<ProductItem> ViewProductItems
    {
      get { return _viewProductItems; }
    }

    public bool ExistMultiVersionProduct
    {
      get { return _existMultiVersionProduct; }
      set
      {
        if (_existMultiVersionProduct != value)
        {
          _existMultiVersionProduct = value;
          OnPropertyChanged(() => this.ExistMultiVersionProduct);
        }
      }
    }

    public bool AllProductVisible
    {
      get { return _allProductVisible; }
      set
      {
        if (_allProductVisible != value)
        {
          _allProductVisible = value;
          // The view list is rebuilt before the change is announced.
          this.OnProductVisibleChanged();
          OnPropertyChanged(() => this.AllProductVisible);
        }
      }
    }

    public bool ErrorProductVisible
    {
      get { return _errorProductVisible; }
      set
      {
        if (_errorProductVisible != value)
        {
          _errorProductVisible = value;
          this.OnProductVisibleChanged();
          OnPropertyChanged(() => this.ErrorProductVisible);
        }
      }
    }

    /// <summary>
    /// プロダクト認証対象プロダクトを取得または設定します。
    /// </summary>
    /// <value>プロダクト認証対象プロダクト</value>
    public ProductInfo CurrentProduct
    {
      get { return _currentProductInfo; }
      set
      {
        if (_currentProductInfo != value)
        {
          _currentProductInfo = value;
          // UpdateStatus runs first, so the derived ProductName, Type and Status are already set
          // when CurrentProduct is announced.
          this.UpdateStatus();
          OnPropertyChanged(() => this.CurrentProduct);
        }
      }
    }
    /// <summary>
    /// 認証処理中か判定します。
    /// </summary>
    /// <value>認証処理中ならば真。それ以外は偽。</value>
    public bool IsWorking
    {
      get { return _isWorking; }
      set
      {
        if (_isWorking != value)
        {
          _isWorking = value;
          OnPropertyChanged(() => this.IsWorking);
        }
      }
    }
    /// <summary>
    /// プロダクト認証対象プロダクト名を取得または設定します。
    /// </summary>
    /// <value>プロダクト認証対象プロダクト名</value>
    public string ProductName
    {
      get { return _productName; }
      set
      {
        if (_productName != value)
        {
          _productName = value;
          OnPropertyChanged(() => this.ProductName);
          // Title is computed from ProductName unless set explicitly, so its change is announced
          // as well.
          OnPropertyChanged(() => this.Title);
        }
      }
    }
    /// <summary>
    /// プロセス種別を取得または設定します。
    /// </summary>
    /// <value> プロセス種別。</value>
    public Wizard.ViewModel.ProcessType Type
    {
      get { return _type; }
      set
      {
        if (_type != value)
        {
          _type = value;
          OnPropertyChanged(() => this.Type);
          OnPropertyChanged(() => this.Title);

        }
      }
    }

    /// <summary>
    /// 認証状態を取得または設定します。
    /// </summary>
    /// <value>認証状態</value>
    public Wizard.ViewModel.ActivationStatus Status
    {
      get { return _status; }
      set
      {
        if (_status != value)
        {
          _status = value;
          OnPropertyChanged(() => this.Status);
        }
      }
    }
    /// <summary>
    /// 最後に行われた認証方式を取得または設定します。
    /// </summary>
    public Wizard.ViewModel.ActivationMethod LastActivationMethod
    {
      get { return _lastActivationMethod; }
      set
      {
        if (_lastActivationMethod != value)
        {
          _lastActivationMethod = value;
          OnPropertyChanged(() => this.LastActivationMethod);
        }
      }
    }
    /// <summary>
    /// クリーンインストールかを判定します。
    /// </summary>
    ///  <value>クリーンインストールの場合は<c>True</c></value>  
    public bool CanAutoActivation
    {
      get { return _canAutoActivation; }
      set
      {
        if (_canAutoActivation != value)
        {
          _canAutoActivation = value;
          OnPropertyChanged(() => this.CanAutoActivation);
        }
      }
    }
    /// <summary>
    /// タイトル文字列を取得または設定します。
    /// </summary>
    ///  <value>タイトル文字列</value>  
    public string Title
    {
      // An explicitly set title wins; setting it back to null restores the computed one. The
      // setter raises no notification.
      get { return _title ?? GetTitle(); }
      set { _title = value; }
    }

    /// <summary>
    /// オンライン認証の接続チェックまでのフローを省略するかどうか
    /// </summary>
    public bool? IsAutoActivationOffline { get; set; }

    #region public method

    /// <summary>
    /// 認証処理の開始を宣言します。
    /// </summary>
    public void Begin()
    {
      this.IsWorking = true;
    }

    /// <summary>
    /// 認証処理に成功したことを通知します。
    /// </summary>
    /// <param name="method">認証方式</param>
    public void Commit(ActivationMethod method)
    {
      this.IsWorking = false;
      // The method is recorded only on success; Cancel leaves the previous LastActivationMethod in
      // place.
      this.LastActivationMethod = method;
    }

    /// <summary>
    /// 認証処理に失敗したことを通知します。
    /// </summary>
    public void Cancel()
    {
      this.IsWorking = false;
    }

    #endregion


    /// <summary>
    /// 状態を更新します。
    /// </summary>
    private void UpdateStatus()
    {
      // A new product starts with no run in progress and auto activation allowed.
      this.IsWorking = false;
      this.CanAutoActivation = true;

      if (this.CurrentProduct == null)
      {
        this.ProductName = string.Empty;
        this.Type = Wizard.ViewModel.ProcessType.None;
        this.Status = Wizard.ViewModel.ActivationStatus.Unactivated;
      }
      else
      {
        this.ProductName = this.CurrentProduct.ModuleDefInfo.ApplicationName;
        // Statuses not listed here, for example errorProduct, update ProductName but keep Type and
        // Status from the previous product.
        switch (this.CurrentProduct.GetActivateStatus())
        {
          case ActivateStatus.activateSuccess:
          case ActivateStatus.activate:
          case ActivateStatus.activateSuccessWithoutServerConnection:
          case ActivateStatus.activateSuccessInMigration:
            this.Type = ViewModel.ProcessType.Deactivation;
            this.Status = ViewModel.ActivationStatus.Activated;
            break;
          case ActivateStatus.activateSuccessDifferentHardDisk:
            // A product activated on a different hard disk is offered for deactivation and marked
            // Deactivating.
            this.Type = ViewModel.ProcessType.Deactivation;
            this.Status = ViewModel.ActivationStatus.Deactivating;
            break;
          case ActivateStatus.unAuthorized:
          case ActivateStatus.noSerialNo:
          case ActivateStatus.errorLimit:
          case ActivateStatus.activeUpErrorWithServerConnection:
            this.Type = ViewModel.ProcessType.Activation;
            this.Status = ViewModel.ActivationStatus.Unactivated;
            break;
          default:
            break;
        }
      }
    }

    /// <summary>
    /// 文言を取得します。
    /// </summary>
    /// <returns>文言</returns>
    private string GetTitle()
    {
      var text = new System.Text.StringBuilder();

      // Reads the backing fields directly. For example, Deactivation with name "X" gives
      // "ライセンス認証解除 （X）". None and AutoActivation return the fixed default title without the
      // product name.
      switch (_type)
      {
        case ViewModel.ProcessType.Activation:
          text.Append("ライセンス認証");
          break;
        case ViewModel.ProcessType.Deactivation:
          text.Append("ライセンス認証解除");
          break;
        case ViewModel.ProcessType.ChangingActivation:
          text.Append("ライセンス変更 - 認証");
          break;
        case ViewModel.ProcessType.ChangingDeactivation:
          text.Append("ライセンス変更 - 認証解除");
          break;
        default:
          return "若葉 ライセンス認証管理";
      }

      if (!string.IsNullOrEmpty(_productName))
      {
        text.AppendFormat(" （{0}）", _productName);
      }

      return text.ToString();
    }

    public void InitializeProductItems(IEnumerable<ProductItem> items)
    {
      // Replaces the full list with the supplied items; the query below reads this list.
      _productItems.Clear();
      foreach (var item in items)
      {
        _productItems.Add(item);
      }

      // For each product in the priority table, sorts its items by major version descending and
      // skips the newest, so whatever remains are extra versions. For example, versions 3 and 2 of
      // Kyuyo leave version 2, giving a count of 1.
      var multiVersionCount = (
        from p in _priority
        join i in _productItems on p.Key equals i.Product.ModuleDefInfo.Product into r
        select new { p, r }).Select(
          v => new 
          {
            Key = v.p.Key,
            Products = v.r.OrderByDescending(p2 => p2.Product.ModuleDefInfo.MajorVersion)
          }).Select(
            p=>p.Products.Skip(1)).SelectMany(p=>p);
      ExistMultiVersionProduct = multiVersionCount.Count() > 0;

      // Backing fields are written directly to avoid two rebuilds from the setters and no
      // visibility notifications are raised. When several versions exist, only the newest of each
      // product is shown initially, and error items are included.
      _allProductVisible = !this.ExistMultiVersionProduct;
      _errorProductVisible = true;
      this.OnProductVisibleChanged();

    }

    private void OnProductVisibleChanged()
    {
      // Groups are ordered by priority value. Hidden error items are removed before sorting, so
      // the newest non-error version becomes the first of each group.
      var products = (
        from p in _priority
        join i in _productItems on p.Key equals i.Product.ModuleDefInfo.Product into r
        orderby p.Value
        select new { p, r }).Select(
          v => new
          {
            Key = v.p.Key,
            Products = v.r.Where(p2 => this._errorProductVisible || p2.Status != ActivateStatus.errorProduct)
                          .OrderByDescending(p2 => p2.Product.ModuleDefInfo.MajorVersion)
          });

      // Recomputed after filtering, so hiding error items can clear the flag when the only extra
      // versions were error items.
      ExistMultiVersionProduct = products.Select(
          p=>p.Products.Skip(1)).SelectMany(p=>p).Count()>0;

      IEnumerable<ProductItem> items;
      if (this._allProductVisible)
      {
        items = from p in products
                from i in p.Products
                select i;
      }
      else
      {
        // Keeps only the newest remaining version of each product.
        items = from p in products
                from i in p.Products.Take(1)
                select i;
      }

      _viewProductItems.Clear();
      foreach (var item in items)
      {
        _viewProductItems.Add(item);
      }

    }
  }
}
