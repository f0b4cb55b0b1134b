#if DEBUG
using System.Diagnostics;
using System.Windows;
using SyteDor.Adb;
using SyteDor.Core.i18n;
using SyteDor.Export;
using SyteDor.Sources;
using SyteDor.UI.ViewModels;

namespace SyteDor.App;

public static class SelfTest
{
    public static async Task RunAsync(Window win, ShellViewModel shell, string outDir, string[] args)
    {
        Directory.CreateDirectory(outDir);
        var s = shell.Session;
        try
        {
            var serial = App.Arg(args, SelfTestKeys.ArgSerial);
            var dev = serial != null ? s.Adb : null;
            if (serial != null && dev != null)
            {
                s.Source = await Task.Run(delegate
                {
                    return new AdbPhoneSource(dev!, serial, false);
                });
                shell.Navigate(Strings.NavDeepDrive);
                var phone = (DeepViewModel)shell.Current;
                var sw = Stopwatch.StartNew();
                await phone.PhoneScanCommand.ExecuteAsync();
                File.WriteAllText(Path.Combine(outDir, SelfTestKeys.DeepPhoneFile), sw.Elapsed + Environment.NewLine + phone.Status + Environment.NewLine + phone.Summary + Environment.NewLine);
                phone.Selected = phone.Items.FirstOrDefault((DeepItem i) => i.IsPhoto);
                for (var i = 0; i < 25 && phone.PreviewImage == null; i++) await Task.Delay(200);
                await Idle();
                Shot(win, Path.Combine(outDir, SelfTestKeys.DeepPhoneShot));
                File.WriteAllText(Path.Combine(outDir, SelfTestKeys.DoneFile), SelfTestKeys.DoneText);
                System.Windows.Application.Current.Shutdown();
                return;
            }
            var folder = App.Arg(args, SelfTestKeys.ArgFolder);
            if (folder != null)
            {
                s.Source = new LocalFolderSource(folder, null);
                shell.Navigate(Strings.NavScan);
                var scan = (ScanViewModel)shell.Current;
                var key = App.Arg(args, SelfTestKeys.ArgKey);
                if (key != null) scan.BackupKey = key;
                await scan.StartCommand.ExecuteAsync();
            }
            foreach (var it in shell.Nav)
            {
                shell.Navigate(it.Key);
                await Idle();
                Shot(win, Path.Combine(outDir, (shell.Nav.IndexOf(it) + 1).ToString(SelfTestKeys.ShotNumberFormat) + SelfTestKeys.ShotSeparator + it.Key + SelfTestKeys.ShotExtension));
            }
            if (s.Result != null)
            {
                shell.Navigate(Strings.NavChats);
                if (shell.Current is ChatsViewModel chats)
                {
                    chats.DeletedOnly = true;
                    await Idle();
                    Shot(win, Path.Combine(outDir, SelfTestKeys.ChatsDeletedShot));
                }
                shell.Navigate(Strings.NavFiles);
                if (shell.Current is FilesViewModel f)
                {
                    var photo = f.Items.FirstOrDefault((PhoneMediaFile x) => x.Category == FileCategory.Photo);
                    if (photo != null)
                    {
                        f.Selected = photo;
                        await f.PreviewCommand.ExecuteAsync();
                        await Idle();
                        Shot(win, Path.Combine(outDir, SelfTestKeys.FilesPreviewShot));
                    }
                }
                shell.Navigate(Strings.NavDeepDrive);
                if (shell.Current is DeepViewModel deep)
                {
                    await deep.PhoneScanCommand.ExecuteAsync();
                    deep.Selected = deep.Items.FirstOrDefault((DeepItem i) => i.IsPhoto);
                    for (var i = 0; i < 20 && deep.PreviewImage == null; i++) await Task.Delay(200);
                    await Idle();
                    Shot(win, Path.Combine(outDir, SelfTestKeys.DeepShot));
                }
                shell.Navigate(Strings.NavCase);
                var cv = shell.Current as CaseViewModel;
                cv?.ReportCommand.Execute(null);
            }
            if (args.Contains(SelfTestKeys.ArgLicense))
            {
                shell.Navigate(Strings.NavLicense);
                await Idle();
                Shot(win, Path.Combine(outDir, SelfTestKeys.LicenseShot));
            }
            File.WriteAllLines(Path.Combine(outDir, SelfTestKeys.MessagesFile), ((WpfUiServices)s.Ui).Messages);
            File.WriteAllText(Path.Combine(outDir, SelfTestKeys.DoneFile), SelfTestKeys.DoneText);
        }
        catch (Exception ex)
        {
            File.WriteAllText(Path.Combine(outDir, SelfTestKeys.ErrorFile), ex.ToString());
        }
        System.Windows.Application.Current.Shutdown();
    }

    private static async Task Idle() { for (var i = 0; i < 4; i++) { await System.Windows.Threading.Dispatcher.CurrentDispatcher.InvokeAsync(delegate { }, System.Windows.Threading.DispatcherPriority.ApplicationIdle); await Task.Delay(120); } }

    private static void Shot(Window w, string path)
    {
        var dpi = System.Windows.Media.VisualTreeHelper.GetDpi(w);
        var rtb = new System.Windows.Media.Imaging.RenderTargetBitmap(
            (int)(w.ActualWidth * dpi.DpiScaleX), (int)(w.ActualHeight * dpi.DpiScaleY),
            dpi.PixelsPerInchX, dpi.PixelsPerInchY, System.Windows.Media.PixelFormats.Pbgra32);
        rtb.Render(w);
        var enc = new System.Windows.Media.Imaging.PngBitmapEncoder();
        enc.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(rtb));
        using var fs = File.Create(path);
        enc.Save(fs);
    }

}
#endif
