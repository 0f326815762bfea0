// The Android stand-in's launcher: installs the app on the files folder it is given (default
// ./app), starts it as a tap on its icon would, prints the page on view and reads the user's
// commands from standard input. PORTAL_URL points the app at its server.
using Android.App;
using PortalProject.Appli.Utils;
using System;
using System.IO;
using System.Reflection;

namespace Launcher
{
    public static class Programa
    {
        private const string Ajuda =
@"tocar <texto>              toca um botão, item da barra, aba, texto tocável ou linha
tocar <linha> > <ação>     toca uma ação da linha (menu de contexto ou texto/imagem tocável)
menu [<texto>]             mostra o menu ou toca uma entrada dele
digitar <nome> <texto>     digita num campo pelo seu x:Name
escolher <nome> <item>     escolhe um item num seletor
alternar <nome>            liga ou desliga uma chave
voltar                     o botão voltar
responder sim|nao          resposta do próximo alerta de pergunta (padrão: sim)
push <título> | <texto>    uma mensagem push do GCM
notificacao                toca a última notificação
token                      o Google Play renova o token
arquivo <caminho>          o arquivo que o seletor de arquivos devolverá
offline | online           modo avião ligado ou desligado
tela                       mostra a tela
sair";

        public static void Main(string[] args)
        {
            var pasta = Path.GetFullPath(args.Length > 0 ? args[0] : "app");
            var servidor = Environment.GetEnvironmentVariable("PORTAL_URL");
            if (!string.IsNullOrEmpty(servidor))
                URLUtils.UrlServidor = servidor.EndsWith("/") ? servidor : servidor + "/";
            Sistema.Iniciar(Assembly.Load("PortalProject.Droid"), pasta);
            Xamarin.Forms.Platform.Android.Plataforma.Aguardar();
            Console.Write(Tela.Texto());
            string linha;
            while ((linha = Console.ReadLine()) != null)
            {
                linha = linha.Trim();
                if (linha == "sair")
                    break;
                try
                {
                    if (Executar(linha))
                        Console.Write(Tela.Texto());
                }
                catch (Exception erro)
                {
                    Console.WriteLine("! " + erro.Message);
                }
            }
        }

        private static bool Executar(string linha)
        {
            var espaco = linha.IndexOf(' ');
            var comando = espaco < 0 ? linha : linha.Substring(0, espaco);
            var resto = espaco < 0 ? "" : linha.Substring(espaco + 1).Trim();
            var partes = resto.Split(new[] { ' ' }, 2);
            switch (comando)
            {
                case "tocar":
                    var acao = resto.Split(new[] { " > " }, 2, StringSplitOptions.None);
                    if (acao.Length == 2)
                        Tela.TocarNaLinha(acao[0], acao[1]);
                    else
                        Tela.Tocar(resto);
                    return true;
                case "menu":
                    if (resto == "")
                    {
                        Console.Write(Tela.TextoMenu());
                        return false;
                    }
                    Tela.TocarMenu(resto);
                    return true;
                case "digitar":
                    Tela.Digitar(partes[0], partes.Length > 1 ? partes[1] : "");
                    return true;
                case "escolher":
                    Tela.Escolher(partes[0], partes[1]);
                    return true;
                case "alternar":
                    Tela.Alternar(resto);
                    return true;
                case "voltar":
                    Tela.Voltar();
                    return true;
                case "responder":
                    Xamarin.Forms.Platform.Android.Plataforma.Responder(resto == "sim");
                    return false;
                case "push":
                    var mensagem = resto.Split(new[] { '|' }, 2);
                    Tela.EntregarPush(mensagem[0].Trim(), mensagem.Length > 1 ? mensagem[1].Trim() : "");
                    return false;
                case "notificacao":
                    Tela.TocarNotificacao();
                    return true;
                case "token":
                    Tela.RenovarToken();
                    return false;
                case "arquivo":
                    Tela.EscolherArquivo(Path.GetFullPath(resto));
                    return false;
                case "offline":
                case "online":
                    Tela.ModoAviao(comando == "offline");
                    return false;
                case "tela":
                    return true;
                default:
                    Console.WriteLine(Ajuda);
                    return false;
            }
        }
    }
}
