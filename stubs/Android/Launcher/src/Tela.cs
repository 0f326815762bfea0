// The Android stand-in's screen and touch: reads the page on view as text and acts on it the way
// a user's touch would, through Xamarin.Forms' own calls, then waits until the app is done. The
// launcher and the tests drive the app through it.
using Android.App;
using Plugin.Connectivity;
using Plugin.FilePicker;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Application = Xamarin.Forms.Application;

namespace Launcher
{
    public static class Tela
    {
        public static Page Pagina
        {
            get { return Plataforma.PaginaNaTela; }
        }

        public static Page Menu
        {
            get { return (Application.Current?.MainPage as MasterDetailPage)?.Master; }
        }

        /// <summary>Taps a button, toolbar item, tab, tappable text or list row by its text.</summary>
        public static void Tocar(string texto)
        {
            Agir(() =>
            {
                var pagina = Pagina;
                var botao = Elementos(pagina).OfType<Button>().FirstOrDefault(b => b.Text == texto && b.IsEnabled);
                // SendClicked raises only Clicked and runs the button's Command, while a tap on an
                // Android device also raises Pressed and Released around it.
                if (botao != null)
                {
                    ((IButtonController)botao).SendClicked();
                    return;
                }
                var item = ItensBarra(pagina).FirstOrDefault(i => Rotulo(i) == texto);
                if (item != null)
                {
                    ((IMenuItemController)item).Activate();
                    return;
                }
                var abas = pagina.Parent as TabbedPage;
                var aba = abas?.Children.FirstOrDefault(filha => Rotulo(filha) == texto);
                if (aba != null)
                {
                    abas.CurrentPage = aba;
                    return;
                }
                if (TocarAlvo(Elementos(pagina), texto))
                    return;
                var linhas = Linhas(pagina).ToList();
                var linha = linhas.FirstOrDefault(l => l.Textos.Contains(texto))
                    ?? linhas.FirstOrDefault(l => l.Textos.Any(t => t.Contains(texto)));
                if (linha == null)
                    throw new NaoEstaNaTelaException("Nada com o texto \"" + texto + "\" na tela.");
                linha.Tocar();
            });
        }

        /// <summary>Taps an action of a list row: a context action of its cell, or a tappable text or image in it.</summary>
        public static void TocarNaLinha(string textoLinha, string acao)
        {
            Agir(() =>
            {
                var linha = Linhas(Pagina).FirstOrDefault(l => l.Textos.Any(t => t.Contains(textoLinha)));
                if (linha == null)
                    throw new NaoEstaNaTelaException("Nenhuma linha com \"" + textoLinha + "\" na tela.");
                var menu = linha.Celula.ContextActions.FirstOrDefault(m => Rotulo(m) == acao);
                if (menu != null)
                    ((IMenuItemController)menu).Activate();
                else if (!(linha.Celula is ViewCell celula && TocarAlvo(Descendentes(celula.View), acao)))
                    throw new NaoEstaNaTelaException("A linha \"" + textoLinha + "\" não tem \"" + acao + "\".");
            });
        }

        /// <summary>Taps an entry of the side menu.</summary>
        public static void TocarMenu(string texto)
        {
            Agir(() =>
            {
                var linha = Linhas(Menu).FirstOrDefault(l => l.Textos.Contains(texto));
                if (linha == null)
                    throw new NaoEstaNaTelaException("O menu não tem \"" + texto + "\".");
                linha.Tocar();
            });
        }

        /// <summary>Types into an entry or editor by its x:Name.</summary>
        public static void Digitar(string nome, string texto)
        {
            Agir(() =>
            {
                var campo = Nomeado<InputView>(nome);
                // The whole text is set at once, so TextChanged fires at most once and no Focused,
                // Unfocused or Completed event is raised, unlike typing on a device, where the
                // text changes key by key.
                campo.Text = texto;
            });
        }

        /// <summary>Picks an item of a picker by its x:Name.</summary>
        public static void Escolher(string nome, string item)
        {
            Agir(() =>
            {
                var seletor = Nomeado<Picker>(nome);
                var indice = seletor.Items.IndexOf(item);
                if (indice < 0)
                    throw new NaoEstaNaTelaException("\"" + nome + "\" não tem \"" + item + "\".");
                seletor.SelectedIndex = indice;
            });
        }

        /// <summary>Toggles a switch by its x:Name.</summary>
        public static void Alternar(string nome)
        {
            Agir(() =>
            {
                var chave = Nomeado<Switch>(nome);
                chave.IsToggled = !chave.IsToggled;
            });
        }

        /// <summary>The back button: the popup or modal page on top, else the page's own navigation.</summary>
        public static void Voltar()
        {
            Agir(() =>
            {
                var principal = Application.Current.MainPage;
                var modais = principal.Navigation.ModalStack;
                if (modais.Count > 0)
                {
                    if (!modais.Last().SendBackButtonPressed())
                        principal.Navigation.PopModalAsync();
                }
                else if (PopupNavigation.Pilha.Count > 0)
                {
                    if (!PopupNavigation.Pilha.Last().SendBackButtonPressed())
                        PopupNavigation.PopAsync();
                }
                else
                {
                    principal.SendBackButtonPressed();
                }
            });
        }

        /// <summary>A push message from the GCM service.</summary>
        public static void EntregarPush(string titulo, string corpo)
        {
            var dados = new Android.OS.Bundle();
            dados.PutString("title", titulo);
            dados.PutString("body", corpo);
            Sistema.EntregarMensagem("gcm", dados);
            Plataforma.Aguardar();
        }

        /// <summary>The user taps the last notification.</summary>
        public static void TocarNotificacao()
        {
            Agir(() => Sistema.UltimaNotificacao.ContentIntent.Send());
        }

        public static void RenovarToken()
        {
            Sistema.RenovarToken();
            Plataforma.Aguardar();
        }

        /// <summary>The file the user will pick in the file chooser.</summary>
        public static void EscolherArquivo(string caminho)
        {
            CrossFilePicker.ArquivoEscolhido = caminho;
        }

        /// <summary>Airplane mode on takes the network down; off brings it back.</summary>
        public static void ModoAviao(bool ligado)
        {
            CrossConnectivity.ModoAviao = ligado;
        }

        /// <summary>The page on view as text: title, tabs, toolbar, then its visible elements.</summary>
        public static string Texto()
        {
            var texto = new StringBuilder();
            Sistema.Principal.Executar(() =>
            {
                var pagina = Pagina;
                if (pagina == null)
                    return;
                texto.AppendLine("== " + ((pagina.Parent as TabbedPage)?.Title ?? pagina.Title) + " ==");
                if (pagina.Parent is TabbedPage abas)
                    texto.AppendLine("abas: " + string.Join(" | ", abas.Children.Select(filha => (filha == pagina ? "*" : "") + Rotulo(filha))));
                var barra = ItensBarra(pagina).Select(Rotulo).ToList();
                if (barra.Count > 0)
                    texto.AppendLine("barra: " + string.Join(" | ", barra));
                Escrever(texto, pagina);
            });
            return texto.ToString();
        }

        /// <summary>The side menu as text.</summary>
        public static string TextoMenu()
        {
            var texto = new StringBuilder();
            Sistema.Principal.Executar(() =>
            {
                if (Menu != null)
                    Escrever(texto, Menu);
            });
            return texto.ToString();
        }

        private static void Agir(Action acao)
        {
            Plataforma.Aguardar();
            try { Sistema.Principal.Executar(acao); }
            catch (InvalidOperationException e) when (e.InnerException is NaoEstaNaTelaException) { throw e.InnerException; }
            Plataforma.Aguardar();
        }

        private static T Nomeado<T>(string nome) where T : class
        {
            var elemento = Pagina.FindByName<object>(nome) as T;
            if (elemento == null)
                throw new NaoEstaNaTelaException("Nenhum " + typeof(T).Name + " \"" + nome + "\" na tela.");
            return elemento;
        }

        private static void Escrever(StringBuilder texto, Page pagina)
        {
            foreach (var elemento in Elementos(pagina))
            {
                var nome = elemento.StyleId;
                switch (elemento)
                {
                    case Label rotulo when !string.IsNullOrEmpty(rotulo.Text):
                        texto.AppendLine(rotulo.Text);
                        break;
                    case InputView campo:
                        texto.AppendLine("[" + nome + ": " + campo.Text + "]");
                        break;
                    case Picker seletor:
                        texto.AppendLine("[" + nome + ": " + seletor.SelectedItem + " de " + string.Join(", ", seletor.Items) + "]");
                        break;
                    case Switch chave:
                        texto.AppendLine("[" + nome + ": " + (chave.IsToggled ? "ligado" : "desligado") + "]");
                        break;
                    case Button botao:
                        texto.AppendLine("<" + botao.Text + ">");
                        break;
                    case ListView lista:
                        foreach (var linha in Linhas(lista))
                            texto.AppendLine((linha.Cabecalho ? "# " : "- ") + string.Join(" | ", linha.Textos)
                                + (linha.Celula.ContextActions.Count > 0 ? " {" + string.Join(", ", linha.Celula.ContextActions.Select(Rotulo)) + "}" : ""));
                        break;
                }
            }
        }

        private static string Rotulo(MenuItem item)
        {
            return !string.IsNullOrEmpty(item.Text) ? item.Text : (item.IconImageSource as FileImageSource)?.File;
        }

        private static string Rotulo(Page pagina)
        {
            return pagina.Title ?? (pagina.IconImageSource as FileImageSource)?.File;
        }

        private static IEnumerable<ToolbarItem> ItensBarra(Page pagina)
        {
            for (Element elemento = pagina; elemento is Page pai && !(pai is NavigationPage); elemento = elemento.Parent)
                foreach (var item in pai.ToolbarItems)
                    yield return item;
        }

        private static IEnumerable<Element> Elementos(Page pagina)
        {
            return pagina is ContentPage conteudo && conteudo.Content != null ? Descendentes(conteudo.Content) : Enumerable.Empty<Element>();
        }

        /// <summary>The visible elements under a view, in order; a list's rows are read apart.</summary>
        private static IEnumerable<Element> Descendentes(View vista)
        {
            if (vista == null || !vista.IsVisible)
                yield break;
            yield return vista;
            if (vista is ListView)
                yield break;
            IEnumerable<Element> filhos = vista is Layout layout ? layout.Children
                : vista is ContentView conteudo ? new[] { conteudo.Content }
                : vista is ScrollView rolagem ? new[] { rolagem.Content }
                : Enumerable.Empty<Element>();
            foreach (var filho in filhos.OfType<View>())
                foreach (var descendente in Descendentes(filho))
                    yield return descendente;
        }

        private static bool TocarAlvo(IEnumerable<Element> elementos, string texto)
        {
            foreach (var vista in elementos.OfType<View>())
            {
                var alvo = vista is Label rotulo ? rotulo.Text : (vista as Image)?.Source is FileImageSource arquivo ? arquivo.File : null;
                var toque = vista.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault()
                    ?? (vista.Parent as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (alvo == texto && toque != null)
                {
                    toque.SendTapped(vista.GestureRecognizers.Contains(toque) ? vista : (View)vista.Parent);
                    return true;
                }
            }
            return false;
        }

        private static IEnumerable<Linha> Linhas(Page pagina)
        {
            return Elementos(pagina).OfType<ListView>().SelectMany(Linhas);
        }

        private static IEnumerable<Linha> Linhas(ListView lista)
        {
            var itens = ((ITemplatedItemsView<Cell>)lista).TemplatedItems;
            if (!lista.IsGroupingEnabled)
            {
                for (var i = 0; i < itens.Count; i++)
                {
                    var indice = i;
                    yield return new Linha(itens[i], celula => lista.NotifyRowTapped(indice, celula));
                }
                yield break;
            }
            for (var g = 0; g < itens.Count; g++)
            {
                var grupo = itens.GetGroup(g);
                yield return new Linha(grupo.HeaderContent, null) { Cabecalho = true };
                for (var i = 0; i < grupo.Count; i++)
                {
                    var indiceGrupo = g;
                    var indice = i;
                    yield return new Linha(grupo[i], celula => lista.NotifyRowTapped(indiceGrupo, indice, celula));
                }
            }
        }

        private class Linha
        {
            private readonly Action<Cell> tocar;

            public Linha(Cell celula, Action<Cell> tocar)
            {
                Celula = celula;
                this.tocar = tocar;
                Textos = celula is TextCell texto ? new[] { texto.Text, texto.Detail }.Where(t => !string.IsNullOrEmpty(t)).ToList()
                    : celula is ViewCell vista ? Descendentes(vista.View).OfType<Label>().Select(l => l.Text).Where(t => !string.IsNullOrEmpty(t)).ToList()
                    : new List<string>();
            }

            public Cell Celula { get; private set; }
            public List<string> Textos { get; private set; }
            public bool Cabecalho { get; set; }

            public void Tocar()
            {
                tocar?.Invoke(Celula);
            }
        }
    }

    /// <summary>A command names something that is not on the screen: the lookup's miss, not a crash of the app.</summary>
    public sealed class NaoEstaNaTelaException : ArgumentException
    {
        public NaoEstaNaTelaException(string mensagem) : base(mensagem) { }
    }
}
