/*
 * Bridges the program's common invoice types in nfsetipos and the types serialized for one
 * municipal web service in nfse_saomigueldoscampos. A send goes through
 * ConverteEnviarLoteRpsEnvio, XmlSerializer and an XmlDocument round trip. The result is stored as
 * a file whose path CaminhoNoLote checks, and Transmite posts it as a multipart form with the
 * caller's login and password. The plain-text reply is split on commas, either to pull out an
 * invoice number or to build return messages. On success two five-line text records are written,
 * and the query methods rebuild XML replies in the abrasf nfse namespace from them, so they only
 * work after a send has run under the same working directory. The remaining Converte methods,
 * SelecionaUF and RetornaItemListaServico map fields, states and service codes between the two
 * type families.
 */
using nfsecomum;
using RestSharp;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using System.Text;


namespace plugins
{
    /// <summary>
    /// Plugin for one city's invoice web service. Sending converts the batch to the city's XML,
    /// writes it under lotes/&lt;CpfCnpj&gt;/ and uploads it. The status queries never call the
    /// service. They rebuild their replies from the small text files that a successful send leaves
    /// beside the XML.
    /// </summary>
    public class plugin_saomigueldoscampos : IPluginSolucao
    {
        /// <summary>
        /// VERSAONOVA is the value Versao hands back. VERSAO is only written to the log at the
        /// start of the send and of each of the three queries.
        /// </summary>
        const string VERSAONOVA = "2";
        const string VERSAO = "v2 27/11/2020";
        /// <summary>
        /// Set only by ConverteEnviarLoteRpsResposta when a converted reply holds a Protocolo item.
        /// Inside the send's success branch a local variable of the same name shadows this field,
        /// so that branch never touches it.
        /// </summary>
        private string protocolo;

        /// <summary>
        /// Overwrites whatever the caller passed in versao with VERSAONOVA.
        /// </summary>
        public void Versao(ref string versao)
        {
            versao = VERSAONOVA;
        }

        /// <summary>
        /// Both endpoints come back through ref parameters. The operation methods post only to the
        /// url argument they are given, so these two strings are the only place the addresses
        /// appear in this class.
        /// </summary>
        public void RetornaURLs(ref string producao, ref string homologacao)
        {
            producao = "http://nfe.smc.prefeitura.info/webservice/ws_importarnfe_abrasf.php";
            homologacao = "http://nfe.homologacao.prefeitura.info/webservice/ws_importarnfe_abrasf.php";

        }

        /// <summary>
        /// Only ListaRps[0] names the stored files and the protocol, even when the batch holds
        /// several RPS. The certificate is only logged; Transmite is given the credentials, not the
        /// certificate. Nothing here is wrapped in try/catch, so exceptions from the conversion,
        /// the XML parse, long.Parse, CaminhoNoLote or the file writes propagate to the caller with
        /// resposta unchanged.
        /// </summary>
        public void BeltaroEnviarLoteRps(nfsetipos.BeltaroEnviarLoteRpsEnvio envio, string url, X509Certificate2 certificado, ref string resposta)
        {

            // Written before any conversion, so even a send that fails at once leaves the VERSAO
            // tag in the log.
            Log.WriteLine("plugin_saomigueldoscampos BeltaroEnviarLoteRps " + VERSAO);

            // The conversion copies exactly QuantidadeRps entries and dereferences most nested
            // members without null checks, so an incomplete batch throws here, before anything is
            // written or sent.
            nfse_saomigueldoscampos.EnviarLoteRpsEnvio envio_v1 = ConverteEnviarLoteRpsEnvio(envio);

            // 512000 bytes is only the starting capacity. MemoryStream grows on its own if the
            // serialized batch is larger, so this number caps nothing.
            Stream stm = new MemoryStream(512000);
            XmlSerializer ser = new XmlSerializer(typeof(nfse_saomigueldoscampos.EnviarLoteRpsEnvio));
            // XmlSerializer writes indented XML into the stream and leaves its position at the end
            // of what it wrote.
            ser.Serialize(stm, envio_v1);

            // Rewinding is required. Reading from the end position would return zero bytes and
            // leave the buffer as all zero bytes, which the LoadXml below would reject.
            stm.Seek(0, SeekOrigin.Begin);

            byte[] buffer = new byte[stm.Length];
            // For a MemoryStream one Read call returns every remaining byte, so a single call
            // fills the buffer. The int cast limits this to streams under 2 GB.
            stm.Read(buffer, 0, (int)stm.Length);
            // The bytes are decoded as UTF-8, which is the encoding XmlSerializer uses when it
            // serializes straight to a Stream.
            string xml = Encoding.UTF8.GetString(buffer);
            // The converted XML is logged in full before any file or network step, so a later
            // failure still leaves the exact payload in the log.
            Log.WriteLine("ENVIO convertido\r\n" + xml);

            XmlDocument doc = new XmlDocument();
            // LoadXml parses the text, so any output that is not well-formed throws XmlException
            // here, before a file is created or a request is made.
            doc.LoadXml(xml);

            // A null certificate is allowed and only skips these two log lines. Nothing else in
            // the method reads the certificate.
            if (certificado != null)
            {
                Log.WriteLine("certificado versao:" + certificado.Version);
                Log.WriteLine("certificado expira:" + certificado.GetExpirationDateString());
            }

            // XmlDocument keeps PreserveWhitespace false, so the indentation XmlSerializer wrote
            // is dropped. OuterXml then yields the compact single-line form that is both stored
            // and uploaded.
            xml = doc.OuterXml;
            Log.WriteLine("ENVIO assinado\r\n" + xml);

            // The folder is relative to the process's current working directory, and CaminhoNoLote
            // resolves it against that same directory. A CpfCnpj such as ".." resolves to lotes'
            // parent and throws ArgumentException before anything is created.
            string path = CaminhoNoLote(@"lotes/" + envio.EnviarLoteRpsEnvio.LoteRps.CpfCnpj.Item + @"/");

            // CreateDirectory also builds missing parent folders and does nothing when the folder
            // already exists, so a second send for the same CpfCnpj goes straight to the write.
            if (!Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(@"lotes");
                System.IO.Directory.CreateDirectory(path);
            }
            // The name is <CpfCnpj>.<Numero as long>.<Serie>.xml from ListaRps[0]. CpfCnpj
            // "12345678000199" with Numero "000045" and Serie "A" gives "12345678000199.45.A.xml".
            // A Numero with non-digits throws FormatException, and one beyond long.MaxValue throws
            // OverflowException.
            var nome_arquivo = envio.EnviarLoteRpsEnvio.LoteRps.CpfCnpj.Item + "." + long.Parse(envio.EnviarLoteRpsEnvio.LoteRps.ListaRps[0].InfDeclaracaoPrestacaoServico.Rps.IdentificacaoRps.Numero) + "." + envio.EnviarLoteRpsEnvio.LoteRps.ListaRps[0].InfDeclaracaoPrestacaoServico.Rps.IdentificacaoRps.Serie + ".xml";


            // StreamWriter on a path overwrites an existing file, so resending the same RPS number
            // and series replaces the earlier XML. It writes UTF-8 without a byte order mark, and
            // WriteLine adds a trailing newline after the XML.
            StreamWriter ArquivoXML = new StreamWriter(CaminhoNoLote(path + nome_arquivo));
            ArquivoXML.WriteLine(xml);
            ArquivoXML.Close();

            // Transmite reads the upload from this path, so the writer above has to be closed
            // first, which Close does.
            string nome_arquivo_envio = path + nome_arquivo;

            // Usuario and Senha travel as the login and senha form fields. Transmite catches
            // exceptions from the request itself and returns them as text, so a network failure
            // arrives here as a reply string, not as an exception.
            var retorno = Transmite(url, nome_arquivo_envio, envio.Credenciais.Usuario, envio.Credenciais.Senha);

            // The raw reply is logged before any parsing, so if the parsing below throws, the body
            // is still on record.
            Log.WriteLine("RESPOSTA\r\n" + retorno);

            // Success is recognised only by the quoted word "processado" anywhere in the reply
            // body. Any other body, including an empty one, takes the else branch and becomes a
            // message list.
            if (retorno.Contains("\"processado\""))
            {
                // This protocol is what BeltaroConsultarLoteRps later receives to locate its file,
                // so it must match the file name written below. long.Parse drops leading zeros:
                // Numero "000045" with Serie "A" gives protocol "45.A".
                var protocolo = long.Parse(envio.EnviarLoteRpsEnvio.LoteRps.ListaRps[0].InfDeclaracaoPrestacaoServico.Rps.IdentificacaoRps.Numero) + "." + envio.EnviarLoteRpsEnvio.LoteRps.ListaRps[0].InfDeclaracaoPrestacaoServico.Rps.IdentificacaoRps.Serie;
                string nnfse = "";

                // Split always returns at least one piece, and the invoice number is taken from
                // the fourth colon-separated part of the second comma piece. If the second piece
                // is "p:q:r:77", nnfse becomes "77". A reply with fewer than two comma pieces, or
                // a second piece with fewer than four colon parts, throws IndexOutOfRangeException
                // out of the method. No quotes or braces are stripped here, so anything around the
                // number in that part stays in nnfse and in both record files.
                var vetor_resposta = retorno.Split(new char[] { ',' });
                if (vetor_resposta.Length > 0)
                {
                    string campo = vetor_resposta[1];
                    var partes = campo.Split(new char[] { ':' });
                    nnfse = partes[3];
                    Log.WriteLine("Número NFS-e: " + nnfse);
                }

                // The receipt is assembled as a string, not serialized. NumeroLote comes from the
                // batch, DataRecebimento is the first RPS's DataEmissao rather than the time of
                // the reply, and Protocolo is the Numero.Serie key built just above.
                resposta = "<EnviarLoteRpsResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\">\n <NumeroLote>" + envio.EnviarLoteRpsEnvio.LoteRps.NumeroLote + "</NumeroLote>\n <DataRecebimento>" + envio.EnviarLoteRpsEnvio.LoteRps.ListaRps[0].InfDeclaracaoPrestacaoServico.Rps.DataEmissao.ToString("yyyy-MM-ddTHH:mm:ss") + "</DataRecebimento>\n <Protocolo>" + protocolo + "</Protocolo>\n</EnviarLoteRpsResposta>";

                // This file is named <CpfCnpj>.<Numero as long>.<Serie> with no extension. Numero
                // "000045", Serie "A" and CpfCnpj "12345678000199" give "12345678000199.45.A".
                // BeltaroConsultarLoteRps opens it through the protocol above.
                var arq2 = envio.EnviarLoteRpsEnvio.LoteRps.CpfCnpj.Item + "." + long.Parse(envio.EnviarLoteRpsEnvio.LoteRps.ListaRps[0].InfDeclaracaoPrestacaoServico.Rps.IdentificacaoRps.Numero) + "." + envio.EnviarLoteRpsEnvio.LoteRps.ListaRps[0].InfDeclaracaoPrestacaoServico.Rps.IdentificacaoRps.Serie;
                // This is the record layout that all three queries read back, one value per line:
                // invoice number, emission date as yyyy-MM-ddTHH:mm:ss, RPS Numero as received
                // with leading zeros kept, Serie, and Tipo. Changing the order or the count of
                // lines breaks the five ReadLine calls in each query.
                StreamWriter ArquivoXmlProvider = new StreamWriter(CaminhoNoLote(path + arq2));
                ArquivoXmlProvider.WriteLine(nnfse);
                ArquivoXmlProvider.WriteLine(envio.EnviarLoteRpsEnvio.LoteRps.ListaRps[0].InfDeclaracaoPrestacaoServico.Rps.DataEmissao.ToString("yyyy-MM-ddTHH:mm:ss"));
                ArquivoXmlProvider.WriteLine(envio.EnviarLoteRpsEnvio.LoteRps.ListaRps[0].InfDeclaracaoPrestacaoServico.Rps.IdentificacaoRps.Numero);
                ArquivoXmlProvider.WriteLine(envio.EnviarLoteRpsEnvio.LoteRps.ListaRps[0].InfDeclaracaoPrestacaoServico.Rps.IdentificacaoRps.Serie);
                ArquivoXmlProvider.WriteLine(envio.EnviarLoteRpsEnvio.LoteRps.ListaRps[0].InfDeclaracaoPrestacaoServico.Rps.IdentificacaoRps.Tipo);
                ArquivoXmlProvider.Close();


                // The second copy is keyed by the provider's CpfCnpj from ComplementoLote plus the
                // invoice number, so BeltaroConsultarNfse can find it from an invoice number
                // alone. It lands in the same folder as the first, which is named after the
                // batch's CpfCnpj.
                arq2 = envio.ComplementoLote.DadosPrestador.IdentificacaoPrestador.CpfCnpj.Item + "." + nnfse;
                // The second record is written after the first, so if this write throws, the first
                // record is already on disk and the batch query can still answer.
                ArquivoXmlProvider = new StreamWriter(CaminhoNoLote(path + arq2));
                ArquivoXmlProvider.WriteLine(nnfse);
                ArquivoXmlProvider.WriteLine(envio.EnviarLoteRpsEnvio.LoteRps.ListaRps[0].InfDeclaracaoPrestacaoServico.Rps.DataEmissao.ToString("yyyy-MM-ddTHH:mm:ss"));
                ArquivoXmlProvider.WriteLine(envio.EnviarLoteRpsEnvio.LoteRps.ListaRps[0].InfDeclaracaoPrestacaoServico.Rps.IdentificacaoRps.Numero);
                ArquivoXmlProvider.WriteLine(envio.EnviarLoteRpsEnvio.LoteRps.ListaRps[0].InfDeclaracaoPrestacaoServico.Rps.IdentificacaoRps.Serie);
                ArquivoXmlProvider.WriteLine(envio.EnviarLoteRpsEnvio.LoteRps.ListaRps[0].InfDeclaracaoPrestacaoServico.Rps.IdentificacaoRps.Tipo);
                ArquivoXmlProvider.Close();

            }
            else
            {
                // On failure the reply is split on commas, and every piece after the first becomes
                // one message, so the first piece is never reported. Text with no comma, such as
                // an empty body or Transmite's error text when it holds no comma, leaves the loop
                // empty and yields an empty ListaMensagemRetorno.
                var vetor_resposta = retorno.Split(new char[] { ',' });
                string mensagem = "";
                string mensagem_retorno = "";

                for (int i = 1; i < vetor_resposta.Length; i++)
                {
                    mensagem = vetor_resposta[i];
                    // Trace for the piece "dados":"Lote invalido"}: the brace goes, "dados"
                    // becomes "Erro", and the quotes go, leaving Erro:Lote invalido. The
                    // replacement matches "dados" anywhere in the piece, not only as a key.
                    mensagem = mensagem.Replace("{", "").Replace("}", "").Replace("dados", "Erro");
                    mensagem = mensagem.Replace("\"", "");
                    // Codes are "E9" followed by the piece index, so the pieces give E91, E92 and
                    // so on. Past nine pieces the code grows: E910. The text is escaped for XML.
                    mensagem_retorno = mensagem_retorno + "<MensagemRetorno><Codigo>E9" + i + "</Codigo><Mensagem>" + System.Security.SecurityElement.Escape(mensagem) + "</Mensagem></MensagemRetorno>";
                }
                // The failure reply has no NumeroLote, DataRecebimento or Protocolo, and no record
                // files are written on this path, so later queries for this RPS find no file.
                resposta = "<EnviarLoteRpsResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><ListaMensagemRetorno>" + mensagem_retorno + "</ListaMensagemRetorno></EnviarLoteRpsResposta>";

            }




        }

        public void BeltaroEnviarLoteRpsSincrono(nfsetipos.BeltaroEnviarLoteRpsEnvio envio, string url, X509Certificate2 certificado, int tentativas, int intervalo, ref string resposta)
        {
            // The city answers the upload at once, so tentativas and intervalo have nothing to wait
            // for.
            BeltaroEnviarLoteRps(envio, url, certificado, ref resposta);
        }
        /// <summary>
        /// Answered entirely from the first record written by a successful send. Protocol "45.A"
        /// with CpfCnpj "12345678000199" opens lotes/12345678000199/12345678000199.45.A. Any
        /// failure while locating or reading that file is turned into a Situacao 3 reply instead of
        /// an exception.
        /// </summary>
        public void BeltaroConsultarLoteRps(nfsetipos.BeltaroConsultarLoteRpsEnvio envio, string url, X509Certificate2 certificado, ref string resposta)
        {
            Log.WriteLine("plugin_saomigueldoscampos BeltaroConsultarLoteRps " + VERSAO);
            try
            {

                // The folder is keyed by the query's Prestador CpfCnpj, so it must equal the batch
                // CpfCnpj used at send time for the file to be found.
                string path = @"lotes/" + envio.ConsultarLoteRpsEnvio.Prestador.CpfCnpj.Item + @"/";

                string nome_arquivo = envio.ConsultarLoteRpsEnvio.Prestador.CpfCnpj.Item + "." + envio.ConsultarLoteRpsEnvio.Protocolo;
                // A path that resolves outside lotes makes CaminhoNoLote throw ArgumentException,
                // which the catch below turns into an E99 reply. The StreamReader below opens the
                // same relative path.
                CaminhoNoLote(path + nome_arquivo);

                // A missing file or folder throws FileNotFoundException or
                // DirectoryNotFoundException into the catch. A record shorter than five lines
                // leaves the later values null, and those concatenate as empty text in the reply.
                var arq2 = new StreamReader(path + nome_arquivo);
                string numero_nota = arq2.ReadLine();
                string data_emissao = arq2.ReadLine();
                string numero_rps = arq2.ReadLine();
                string serie_rps = arq2.ReadLine();
                string tipo_rps = arq2.ReadLine();
                arq2.Close();

                // An empty first line leaves resposta as the caller passed it, because there is no
                // else branch. A completely empty file makes numero_nota null, so Equals throws
                // NullReferenceException and the catch answers with Situacao 3.
                if (!numero_nota.Equals(""))
                {
                    // Situacao 4 is set for a found invoice. CodigoVerificacao is a fixed text
                    // because the record stores none, and the single stored date fills the NFS-e
                    // date, the RPS date and Competencia alike.
                    resposta = "<ConsultarLoteRpsResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"" +
                    " xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"" +
                        " xmlns=\"http://www.abrasf.org.br/nfse.xsd\">" +
                        "<Situacao>4</Situacao>" +
                        "<ListaNfse>" +
                        "<CompNfse>" +
                        "<Nfse>" +
                        "<InfNfse>" +
                        "<Numero>" + numero_nota + "</Numero>" +
                        "<CodigoVerificacao>Não informado pela prefeitura</CodigoVerificacao>" +
                        "<DataEmissao>" + data_emissao + "</DataEmissao>" +
                        "<DeclaracaoPrestacaoServico>" +
                        "<InfDeclaracaoPrestacaoServico>" +
                        "<Rps><IdentificacaoRps><Numero>" + numero_rps + "</Numero><Serie>" + serie_rps + "</Serie><Tipo>" + tipo_rps + "</Tipo></IdentificacaoRps>" +
                        "<DataEmissao>" + data_emissao + "</DataEmissao> " +
                        "<Status>0</Status>" +
                        "</Rps>" +
                        "<Competencia>" + data_emissao + "</Competencia>" +
                        "</InfDeclaracaoPrestacaoServico>" +
                        "</DeclaracaoPrestacaoServico>" +
                        "</InfNfse>" +
                        "</Nfse>" +
                        "</CompNfse>" +
                        "</ListaNfse>" +
                        "</ConsultarLoteRpsResposta>";

                }

            }
            catch (Exception ex)
            {
                // This query reports errors as E99 with ex.ToString(), which includes the
                // exception type and stack trace. The other two queries report only ex.Message,
                // under E97.
                resposta = "<ConsultarLoteRpsResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"" +
                    " xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"" +
                    " xmlns=\"http://www.abrasf.org.br/nfse.xsd\">" +
                    "<Situacao>3</Situacao>\n" +
                    "<ListaMensagemRetorno>\n" +
                    "<MensagemRetorno>\n" +
                    "<Codigo>E99</Codigo>\n" +
                    "<Mensagem>" + ex.ToString() + "</Mensagem>\n" +
                    "<Correcao>Verifcar erro retornado!</Correcao>\n" +
                    "</MensagemRetorno>\n" +
                    "</ListaMensagemRetorno>\n" +
                    "</ConsultarLoteRpsResposta>";
            }
        }

        /// <summary>
        /// Answered from the same local file as the batch query, here located by the RPS number and
        /// series. Numero goes through long.Parse, as in the send's file name, so leading zeros in
        /// the caller's value don't matter.
        /// </summary>
        public void BeltaroConsultarNfseRps(nfsetipos.BeltaroConsultarNfseRpsEnvio envio, string url, X509Certificate2 certificado, ref string resposta)
        {
            Log.WriteLine("plugin_saomigueldoscampos BeltaroConsultarNfseRps " + VERSAO);
            try
            {
                // The folder and name follow the send's naming rule. Numero "0012" with Serie "B"
                // for CpfCnpj "12345678000199" opens lotes/12345678000199/12345678000199.12.B.
                string path = @"lotes/" + envio.ConsultarNfseRpsEnvio.Prestador.CpfCnpj.Item + @"/";

                // A Numero that long.Parse rejects throws FormatException or OverflowException,
                // which the catch reports as E97 with the exception message.
                string nome_arquivo = envio.ConsultarNfseRpsEnvio.Prestador.CpfCnpj.Item + "." + long.Parse(envio.ConsultarNfseRpsEnvio.IdentificacaoRps.Numero) + "." + envio.ConsultarNfseRpsEnvio.IdentificacaoRps.Serie;
                CaminhoNoLote(path + nome_arquivo);


                var arq2 = new StreamReader(path + nome_arquivo);
                string numero_nota = arq2.ReadLine();
                string data_emissao = arq2.ReadLine();
                string numero_rps = arq2.ReadLine();
                string serie_rps = arq2.ReadLine();
                string tipo_rps = arq2.ReadLine();
                arq2.Close();

                // Unlike the batch query, an empty first line here produces an explicit E99 reply
                // instead of leaving resposta unchanged.
                if (!numero_nota.Equals(""))
                {
                    // The root wraps CompNfse directly, with no ListaNfse and no Situacao. The
                    // stored date again fills the NFS-e date, the RPS date and Competencia.
                    resposta = "<ConsultarNfseRpsResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\">" +
                     "<CompNfse>" +
                     "<Nfse>" +
                     "<InfNfse>" +
                     "<Numero>" + numero_nota + "</Numero>" +
                     "<CodigoVerificacao>Não retornado pela prefeitura</CodigoVerificacao>" +
                     "<DataEmissao>" + data_emissao + "</DataEmissao>" +
                     "<DeclaracaoPrestacaoServico>" +
                     "<InfDeclaracaoPrestacaoServico>" +
                     "<Rps><IdentificacaoRps><Numero>" + numero_rps + "</Numero><Serie>" + serie_rps + "</Serie><Tipo>" + tipo_rps + "</Tipo></IdentificacaoRps>" +
                     "<DataEmissao>" + data_emissao + "</DataEmissao> " +
                     "<Status>0</Status>" +
                     "</Rps>" +
                     "<Competencia>" + data_emissao + "</Competencia>" +
                     "</InfDeclaracaoPrestacaoServico>" +
                     "</DeclaracaoPrestacaoServico>" +
                     "</InfNfse>" +
                     "</Nfse>" +
                     "</CompNfse>" +
                     "</ConsultarNfseRpsResposta>";
                }
                else
                {
                    // The path quoted in the message is "lotes\" plus the file name, without the
                    // CpfCnpj folder, and it uses a backslash whatever the platform's separator
                    // is.
                    resposta = "<ConsultarNfseRpsResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><ListaMensagemRetorno>" +
                        "<MensagemRetorno>" +
                        "<Codigo>E99</Codigo>" +
                        "<Mensagem>Numero da nota nao encontrado no arquivo: " + @"lotes\" + nome_arquivo + "</Mensagem>" +
                        "</MensagemRetorno>" +
                        "</ListaMensagemRetorno>" +
                        "</ConsultarNfseRpsResposta>";
                }

            }
            catch (Exception ex)
            {
                // An empty record file ends up here too: numero_nota is null, so Equals throws
                // NullReferenceException, whose message is reported under E97.
                resposta = "<ConsultarNfseRpsResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\">" +
                        "<ListaMensagemRetorno>" +
                        "<MensagemRetorno>" +
                        "<Codigo>E97</Codigo>" +
                        "<Mensagem>" + ex.Message + "</Mensagem>" +
                        "</MensagemRetorno>" +
                        "</ListaMensagemRetorno>" +
                        "</ConsultarNfseRpsResposta>";
            }
        }

        /// <summary>
        /// Only NumeroNfseFinal selects the record. NumeroNfseInicial and Pagina play no part, so
        /// at most one invoice comes back. The file read is the second record from the send, named
        /// after the CpfCnpj in ComplementoLote but stored in the batch CpfCnpj folder. The query's
        /// Prestador CpfCnpj therefore has to equal both for the file to be found.
        /// </summary>
        public void BeltaroConsultarNfse(nfsetipos.BeltaroConsultarNfseEnvio envio, string url, X509Certificate2 certificado, ref string resposta)
        {
            Log.WriteLine("plugin_saomigueldoscampos BeltaroConsultarNfse " + VERSAO);
            try
            {
                string path = @"lotes/" + envio.ConsultarNfseFaixaEnvio.Prestador.CpfCnpj.Item + @"/";

                // The final number goes through Funcoes.FunGenericas.retornaNumeroNfse before it
                // is appended, and the result must match nnfse exactly as the send stored it,
                // character for character.
                string nome_arquivo = envio.ConsultarNfseFaixaEnvio.Prestador.CpfCnpj.Item + "." + Funcoes.FunGenericas.retornaNumeroNfse(envio.ConsultarNfseFaixaEnvio.Faixa.NumeroNfseFinal);
                CaminhoNoLote(path + nome_arquivo);


                // A missing record throws FileNotFoundException or DirectoryNotFoundException,
                // which the catch reports under E97.
                var arq2 = new StreamReader(path + nome_arquivo);
                string numero_nota = arq2.ReadLine();
                string data_emissao = arq2.ReadLine();
                string numero_rps = arq2.ReadLine();
                string serie_rps = arq2.ReadLine();
                string tipo_rps = arq2.ReadLine();
                arq2.Close();

                // There is no empty-number check here. A record with blank or missing lines still
                // produces a reply, with empty elements, because concatenating a null string adds
                // nothing.
                resposta = "<ConsultarNfseFaixaResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\">" +
                       "<ListaNfse>" +
                       "<CompNfse>" +
                       "<Nfse>" +
                       "<InfNfse>" +
                       "<Numero>" + numero_nota + "</Numero>" +
                       "<CodigoVerificacao>Não retornado pela prefeitura</CodigoVerificacao>" +
                       "<DataEmissao>" + data_emissao + "</DataEmissao>" +
                       "<DeclaracaoPrestacaoServico>" +
                       "<InfDeclaracaoPrestacaoServico>" +
                       "<Rps><IdentificacaoRps><Numero>" + numero_rps + "</Numero><Serie>" + serie_rps + "</Serie><Tipo>" + tipo_rps + "</Tipo></IdentificacaoRps>" +
                       "<DataEmissao>" + data_emissao + "</DataEmissao> " +
                       "<Status>0</Status>" +
                       "</Rps>" +
                       "<Competencia>" + data_emissao + "</Competencia>" +
                       "</InfDeclaracaoPrestacaoServico>" +
                       "</DeclaracaoPrestacaoServico>" +
                       "</InfNfse>" +
                       "</Nfse>" +
                       "</CompNfse>" +
                       "</ListaNfse>" +
                       "</ConsultarNfseFaixaResposta>";


            }
            catch (Exception ex)
            {
                // Errors are reported as E97 with ex.Message only, matching the RPS query's catch.
                resposta = "<ConsultarNfseFaixaResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\">" +
                        "<ListaMensagemRetorno>" +
                        "<MensagemRetorno>" +
                        "<Codigo>E97</Codigo>" +
                        "<Mensagem>" + ex.Message + "</Mensagem>" +
                        "</MensagemRetorno>" +
                        "</ListaMensagemRetorno>" +
                        "</ConsultarNfseFaixaResposta>";
            }
        }

        /// <summary>
        /// No file is read and no request is made. resposta is whatever
        /// Rotinas.OperacaoNaoImplementada returns for this operation name, and
        /// ConverteCancelarNfseEnvio is not called from here.
        /// </summary>
        public void BeltaroCancelarNfse(nfsetipos.BeltaroCancelarNfseEnvio envio, string url, X509Certificate2 certificado, ref string resposta)
        {
            resposta = Rotinas.OperacaoNaoImplementada("BeltaroCancelarNfse");
        }

        /// <summary>
        /// Builds a fresh destination tree field by field, allocating each nested object before it
        /// fills it in. Only the Tomador branch checks for nulls. A null batch, RPS, Servico,
        /// Valores or Prestador anywhere else throws NullReferenceException.
        /// </summary>
        public nfse_saomigueldoscampos.EnviarLoteRpsEnvio ConverteEnviarLoteRpsEnvio(nfsetipos.BeltaroEnviarLoteRpsEnvio orig)
        {
            nfse_saomigueldoscampos.EnviarLoteRpsEnvio dest = new nfse_saomigueldoscampos.EnviarLoteRpsEnvio();

            dest.LoteRps = new nfse_saomigueldoscampos.tcLoteRps();

            dest.LoteRps.Id = orig.EnviarLoteRpsEnvio.LoteRps.Id;
            dest.LoteRps.versao = orig.EnviarLoteRpsEnvio.LoteRps.versao;
            dest.LoteRps.NumeroLote = orig.EnviarLoteRpsEnvio.LoteRps.NumeroLote;

            dest.LoteRps.CpfCnpj = new nfse_saomigueldoscampos.tcCpfCnpj();

            // Any CPF/CNPJ kind other than Cnpj maps to Cpf. Every converter in this class uses
            // this same two-way rule.
            dest.LoteRps.CpfCnpj.ItemElementName = orig.EnviarLoteRpsEnvio.LoteRps.CpfCnpj.ItemElementName == nfsetipos.ItemChoiceType.Cnpj ? nfse_saomigueldoscampos.ItemChoiceType.Cnpj : nfse_saomigueldoscampos.ItemChoiceType.Cpf;
            dest.LoteRps.CpfCnpj.Item = orig.EnviarLoteRpsEnvio.LoteRps.CpfCnpj.Item;

            dest.LoteRps.InscricaoMunicipal = orig.EnviarLoteRpsEnvio.LoteRps.InscricaoMunicipal;
            dest.LoteRps.QuantidadeRps = orig.EnviarLoteRpsEnvio.LoteRps.QuantidadeRps;

            // QuantidadeRps both sizes the array and bounds the loop. A count larger than the
            // source ListaRps throws IndexOutOfRangeException, and a smaller one drops the extra
            // RPS without notice.
            dest.LoteRps.ListaRps = new nfse_saomigueldoscampos.tcDeclaracaoPrestacaoServico[dest.LoteRps.QuantidadeRps];

            for (int i = 0; i < dest.LoteRps.QuantidadeRps; i++)
            {
                dest.LoteRps.ListaRps[i] = new nfse_saomigueldoscampos.tcDeclaracaoPrestacaoServico();
                dest.LoteRps.ListaRps[i].InfDeclaracaoPrestacaoServico = new nfse_saomigueldoscampos.tcInfDeclaracaoPrestacaoServico();

                var destIdDps = dest.LoteRps.ListaRps[i].InfDeclaracaoPrestacaoServico;
                var origIdDps = orig.EnviarLoteRpsEnvio.LoteRps.ListaRps[i].InfDeclaracaoPrestacaoServico;

                destIdDps.Rps = new nfse_saomigueldoscampos.tcInfRps();
                var destRps = destIdDps.Rps;
                var origRps = origIdDps.Rps;

                // Competencia belongs to the declaration, while DataEmissao and Status are set on
                // the Rps further down.
                destIdDps.Competencia = origIdDps.Competencia;

                destIdDps.Servico = new nfse_saomigueldoscampos.tcDadosServico();
                var destServico = destIdDps.Servico;
                var origServico = origIdDps.Servico;

                destRps.Id = origRps.Id;
                destRps.IdentificacaoRps = new nfse_saomigueldoscampos.tcIdentificacaoRps();
                destRps.IdentificacaoRps.Numero = origRps.IdentificacaoRps.Numero;
                destRps.IdentificacaoRps.Serie = origRps.IdentificacaoRps.Serie;
                destRps.IdentificacaoRps.Tipo = origRps.IdentificacaoRps.Tipo;
                destRps.DataEmissao = origRps.DataEmissao;
                destRps.Status = origRps.Status;
                // RpsSubstituido, and Intermediario below, are always left null, so no
                // substituted-RPS or intermediary data is carried over from the source.
                destRps.RpsSubstituido = null;

                // Each Specified flag is copied with its value. XmlSerializer writes an optional
                // value-typed element only when its matching Specified member is true, so losing a
                // flag silently drops the element from the XML.
                destIdDps.RegimeEspecialTributacaoSpecified = origIdDps.RegimeEspecialTributacaoSpecified;
                destIdDps.RegimeEspecialTributacao = origIdDps.RegimeEspecialTributacao;
                destIdDps.OptanteSimplesNacional = origIdDps.OptanteSimplesNacional;
                destIdDps.IncentivoFiscal = origIdDps.IncentivoFiscal;

                destServico.Valores = new nfse_saomigueldoscampos.tcValoresDeclaracaoServico();
                var destValores = destServico.Valores;
                var origValores = origServico.Valores;

                // ValorServicos is copied without any Specified partner. Every other amount below
                // is emitted only if its flag was set in the source.
                destValores.ValorServicos = origValores.ValorServicos;
                destValores.ValorDeducoes = origValores.ValorDeducoes;
                destValores.ValorDeducoesSpecified = origValores.ValorDeducoesSpecified;
                destValores.ValorPis = origValores.ValorPis;
                destValores.ValorPisSpecified = origValores.ValorPisSpecified;
                destValores.ValorCofins = origValores.ValorCofins;
                destValores.ValorCofinsSpecified = origValores.ValorCofinsSpecified;
                destValores.ValorInss = origValores.ValorInss;
                destValores.ValorInssSpecified = origValores.ValorInssSpecified;
                destValores.ValorIr = origValores.ValorIr;
                destValores.ValorIrSpecified = origValores.ValorIrSpecified;
                destValores.ValorCsll = origValores.ValorCsll;
                destValores.ValorCsllSpecified = origValores.ValorCsllSpecified;
                destValores.OutrasRetencoes = origValores.OutrasRetencoes;
                destValores.OutrasRetencoesSpecified = origValores.OutrasRetencoesSpecified;
                destValores.ValorIss = origValores.ValorIss;
                destValores.ValorIssSpecified = origValores.ValorIssSpecified;
                destValores.Aliquota = origValores.Aliquota;
                destValores.AliquotaSpecified = origValores.AliquotaSpecified;
                destValores.DescontoIncondicionado = origValores.DescontoIncondicionado;
                destValores.DescontoIncondicionadoSpecified = origValores.DescontoIncondicionadoSpecified;
                destValores.DescontoCondicionado = origValores.DescontoCondicionado;
                destValores.DescontoCondicionadoSpecified = origValores.DescontoCondicionadoSpecified;

                destServico.IssRetido = origServico.IssRetido;
                destServico.ResponsavelRetencao = origServico.ResponsavelRetencao;
                // The service code is converted by RetornaItemListaServico. "0107" becomes "01.07"
                // and then Item0107, while a code that matches no case becomes Item0101 without
                // any error.
                destServico.ItemListaServico = RetornaItemListaServico(origServico.ItemListaServico);
                destServico.CodigoCnaeSpecified = origServico.CodigoCnaeSpecified;
                destServico.CodigoCnae = origServico.CodigoCnae;
                destServico.CodigoTributacaoMunicipio = origServico.CodigoTributacaoMunicipio;
                destServico.Discriminacao = origServico.Discriminacao;
                destServico.CodigoMunicipio = origServico.CodigoMunicipio;
                destServico.CodigoPais = origServico.CodigoPais;
                destServico.ExigibilidadeISS = origServico.ExigibilidadeISS;
                // MunicipioIncidencia stays absent unless ExigibilidadeISS is 1, 6 or 7, in which
                // case it takes the service's own CodigoMunicipio. For ExigibilidadeISS 2 the
                // element is left out.
                destServico.MunicipioIncidenciaSpecified = false;

                if (origServico.ExigibilidadeISS == 1 || origServico.ExigibilidadeISS == 6 || origServico.ExigibilidadeISS == 7)
                {
                    destServico.MunicipioIncidenciaSpecified = true;
                    destServico.MunicipioIncidencia = origServico.CodigoMunicipio;
                }


                destServico.NumeroProcesso = origServico.NumeroProcesso;


                // The Prestador comes from each RPS, not from the batch's CpfCnpj, so the two can
                // differ within one upload.
                destIdDps.Prestador = new nfse_saomigueldoscampos.tcIdentificacaoPrestador();
                destIdDps.Prestador.CpfCnpj = new nfse_saomigueldoscampos.tcCpfCnpj();
                destIdDps.Prestador.CpfCnpj.ItemElementName = origIdDps.Prestador.CpfCnpj.ItemElementName == nfsetipos.ItemChoiceType.Cnpj ? nfse_saomigueldoscampos.ItemChoiceType.Cnpj : nfse_saomigueldoscampos.ItemChoiceType.Cpf;
                destIdDps.Prestador.CpfCnpj.Item = origIdDps.Prestador.CpfCnpj.Item;
                destIdDps.Prestador.InscricaoMunicipal = origIdDps.Prestador.InscricaoMunicipal;

                // Without a Tomador the destination Tomador stays null, and neither the address
                // rule nor the ExigibilidadeISS 4 rule for CodigoPais runs. The source CodigoPais
                // copied earlier then stands.
                if (origIdDps.Tomador != null)
                {
                    destIdDps.Tomador = new nfse_saomigueldoscampos.tcDadosTomador();
                    var destTomador = destIdDps.Tomador;
                    var origTomador = origIdDps.Tomador;

                    if (origTomador.IdentificacaoTomador != null)
                    {
                        destTomador.IdentificacaoTomador = new nfse_saomigueldoscampos.tcIdentificacaoTomador();
                        if (origTomador.IdentificacaoTomador.CpfCnpj != null)
                        {
                            destTomador.IdentificacaoTomador.CpfCnpj = new nfse_saomigueldoscampos.tcCpfCnpj();
                            destTomador.IdentificacaoTomador.CpfCnpj.ItemElementName = origTomador.IdentificacaoTomador.CpfCnpj.ItemElementName == nfsetipos.ItemChoiceType.Cnpj ? nfse_saomigueldoscampos.ItemChoiceType.Cnpj : nfse_saomigueldoscampos.ItemChoiceType.Cpf;
                            destTomador.IdentificacaoTomador.CpfCnpj.Item = origTomador.IdentificacaoTomador.CpfCnpj.Item;
                        }
                        destTomador.IdentificacaoTomador.InscricaoMunicipal = origTomador.IdentificacaoTomador.InscricaoMunicipal;
                    }

                    destTomador.RazaoSocial = origTomador.RazaoSocial;

                    if (origTomador.Endereco != null)
                    {
                        destTomador.Endereco = new nfse_saomigueldoscampos.tcEndereco();
                        destTomador.Endereco.Endereco = origTomador.Endereco.Endereco;
                        destTomador.Endereco.Numero = origTomador.Endereco.Numero;
                        destTomador.Endereco.Complemento = origTomador.Endereco.Complemento;
                        destTomador.Endereco.Bairro = origTomador.Endereco.Bairro;
                        destTomador.Endereco.CodigoMunicipioSpecified = origTomador.Endereco.CodigoMunicipioSpecified;
                        destTomador.Endereco.CodigoMunicipio = origTomador.Endereco.CodigoMunicipio;
                        // SelecionaUF matches case-insensitively and falls back to DF for unknown
                        // text. A null Uf throws NullReferenceException inside it.
                        destTomador.Endereco.Uf = SelecionaUF(origTomador.Endereco.Uf);

                        // With an address the country becomes "1058", or the service's own
                        // CodigoPais when that is neither null nor empty. The ExigibilidadeISS 4
                        // step below runs after this one.
                        destServico.CodigoPais = "1058";

                        if (origServico.CodigoPais != null && origServico.CodigoPais != "")
                        {
                            destServico.CodigoPais = origServico.CodigoPais;
                        }

                        destTomador.Endereco.Cep = origTomador.Endereco.Cep;
                    }

                    // Trace: with an address and an empty source CodigoPais, the value becomes
                    // "1058". If ExigibilidadeISS is also 4 and ComplementoServicos[i].Servico has
                    // a non-null CodigoPais, that value replaces "1058". This step needs
                    // ComplementoServicos to hold an entry with a Servico at index i, or it
                    // throws.
                    if (origServico.ExigibilidadeISS == 4)
                    {
                        if (orig.ComplementoServicos[i].Servico.CodigoPais != null)
                            destServico.CodigoPais = orig.ComplementoServicos[i].Servico.CodigoPais;
                    }

                    // Contact data is copied only when present, and only Telefone and Email.
                    if (origTomador.Contato != null)
                    {
                        destTomador.Contato = new nfse_saomigueldoscampos.tcContato();
                        destTomador.Contato.Telefone = origTomador.Contato.Telefone;
                        destTomador.Contato.Email = origTomador.Contato.Email;
                    }
                }

                destIdDps.Intermediario = null;
            }

            return dest;
        }

        /// <summary>
        /// Maps each choice item by its element name into two parallel arrays of the same length. A
        /// Protocolo item is also kept in the protocolo field, cast to string, so a non-string
        /// value throws InvalidCastException. Any item kind not tested here leaves a null slot
        /// paired with the enum's default name.
        /// </summary>
        private nfsetipos.EnviarLoteRpsResposta ConverteEnviarLoteRpsResposta(nfse_saomigueldoscampos.EnviarLoteRpsResposta orig)
        {
            nfsetipos.EnviarLoteRpsResposta dest = new nfsetipos.EnviarLoteRpsResposta();

            dest.Items = new Object[orig.Items.Length];
            dest.ItemsElementName = new nfsetipos.ItemsChoiceType3[orig.Items.Length];

            for (int i = 0; i < orig.Items.Length; i++)
            {
                if (orig.ItemsElementName[i] == nfse_saomigueldoscampos.ItemsChoiceType3.NumeroLote)
                {
                    dest.ItemsElementName[i] = nfsetipos.ItemsChoiceType3.NumeroLote;
                    dest.Items[i] = orig.Items[i];
                }
                else if (orig.ItemsElementName[i] == nfse_saomigueldoscampos.ItemsChoiceType3.DataRecebimento)
                {
                    dest.ItemsElementName[i] = nfsetipos.ItemsChoiceType3.DataRecebimento;
                    dest.Items[i] = orig.Items[i];
                }
                else if (orig.ItemsElementName[i] == nfse_saomigueldoscampos.ItemsChoiceType3.Protocolo)
                {
                    dest.ItemsElementName[i] = nfsetipos.ItemsChoiceType3.Protocolo;
                    dest.Items[i] = orig.Items[i];
                    protocolo = (string)orig.Items[i];
                }
                else if (orig.ItemsElementName[i] == nfse_saomigueldoscampos.ItemsChoiceType3.ListaMensagemRetorno)
                {
                    // Each message list is converted into a new nfsetipos object, so the result
                    // shares no list objects with the source reply.
                    dest.ItemsElementName[i] = nfsetipos.ItemsChoiceType3.ListaMensagemRetorno;
                    dest.Items[i] = new nfsetipos.ListaMensagemRetorno();
                    ConverteListaMensagemRetorno((nfse_saomigueldoscampos.ListaMensagemRetorno)orig.Items[i],
                                                 (nfsetipos.ListaMensagemRetorno)dest.Items[i]);
                }
            }

            return dest;
        }



        /// <summary>
        /// Copies only the provider identity and the protocol, using the same Cnpj-else-Cpf rule as
        /// the send.
        /// </summary>
        public nfse_saomigueldoscampos.ConsultarLoteRpsEnvio ConverteConsultarLoteRpsEnvio(nfsetipos.BeltaroConsultarLoteRpsEnvio orig)
        {
            nfse_saomigueldoscampos.ConsultarLoteRpsEnvio dest = new nfse_saomigueldoscampos.ConsultarLoteRpsEnvio();

            dest.Prestador = new nfse_saomigueldoscampos.tcIdentificacaoPrestador();
            dest.Prestador.CpfCnpj = new nfse_saomigueldoscampos.tcCpfCnpj();
            dest.Prestador.CpfCnpj.ItemElementName = orig.ConsultarLoteRpsEnvio.Prestador.CpfCnpj.ItemElementName == nfsetipos.ItemChoiceType.Cnpj ? nfse_saomigueldoscampos.ItemChoiceType.Cnpj : nfse_saomigueldoscampos.ItemChoiceType.Cpf;
            dest.Prestador.CpfCnpj.Item = orig.ConsultarLoteRpsEnvio.Prestador.CpfCnpj.Item;
            dest.Prestador.InscricaoMunicipal = orig.ConsultarLoteRpsEnvio.Prestador.InscricaoMunicipal;
            dest.Protocolo = orig.ConsultarLoteRpsEnvio.Protocolo;

            return dest;
        }

        /// <summary>
        /// The dispatch compares exact runtime types, so a subclass of a listed type matches no
        /// branch. A null Item throws at GetType. The first test stands outside the if/else-if pair
        /// below, but an object has a single runtime type, so at most one branch runs.
        /// </summary>
        public nfsetipos.ConsultarLoteRpsResposta ConverteConsultarLoteRpsResposta(nfse_saomigueldoscampos.ConsultarLoteRpsResposta orig)
        {
            nfsetipos.ConsultarLoteRpsResposta dest = new nfsetipos.ConsultarLoteRpsResposta();

            dest.Situacao = orig.Situacao;
            if (orig.Item.GetType() == typeof(nfse_saomigueldoscampos.ListaMensagemRetorno))
            {
                dest.Item = new nfsetipos.ListaMensagemRetorno();
                ConverteListaMensagemRetorno((nfse_saomigueldoscampos.ListaMensagemRetorno)orig.Item, (nfsetipos.ListaMensagemRetorno)dest.Item);
            }
            if (orig.Item.GetType() == typeof(nfse_saomigueldoscampos.ListaMensagemRetornoLote))
            {
                dest.Item = new nfsetipos.ListaMensagemRetornoLote();
                ConverteListaMensagemRetornoLote((nfse_saomigueldoscampos.ListaMensagemRetornoLote)orig.Item, (nfsetipos.ListaMensagemRetornoLote)dest.Item);
            }
            else if (orig.Item.GetType() == typeof(nfse_saomigueldoscampos.ConsultarLoteRpsRespostaListaNfse))
            {
                // Only CompNfse[0] is converted; any further invoices in the source list are
                // dropped. The version is fixed at "2.00" rather than copied.
                dest.Item = new nfsetipos.ConsultarLoteRpsRespostaListaNfse();
                var lista = new nfsetipos.tcCompNfse[1];
                lista[0] = new nfsetipos.tcCompNfse();

                var origLista = (nfse_saomigueldoscampos.ConsultarLoteRpsRespostaListaNfse)orig.Item;
                lista[0].Nfse = new nfsetipos.tcNfse();
                lista[0].Nfse.versao = "2.00";
                lista[0].Nfse.InfNfse = new nfsetipos.tcInfNfse();

                var origInfNfse = origLista.CompNfse[0].Nfse.InfNfse;
                var destInfNfse = lista[0].Nfse.InfNfse;

                ConverteNfse(origInfNfse, destInfNfse);

                ((nfsetipos.ConsultarLoteRpsRespostaListaNfse)dest.Item).CompNfse = lista;

            }

            return dest;
        }

        /// <summary>
        /// Straight copy of the provider and the RPS identification; Numero keeps any leading
        /// zeros.
        /// </summary>
        public nfse_saomigueldoscampos.ConsultarNfseRpsEnvio ConverteConsultarNfseRpsEnvio(nfsetipos.BeltaroConsultarNfseRpsEnvio orig)
        {
            nfse_saomigueldoscampos.ConsultarNfseRpsEnvio dest = new nfse_saomigueldoscampos.ConsultarNfseRpsEnvio();

            dest.Prestador = new nfse_saomigueldoscampos.tcIdentificacaoPrestador();
            dest.Prestador.CpfCnpj = new nfse_saomigueldoscampos.tcCpfCnpj();
            dest.Prestador.CpfCnpj.ItemElementName = orig.ConsultarNfseRpsEnvio.Prestador.CpfCnpj.ItemElementName == nfsetipos.ItemChoiceType.Cnpj ? nfse_saomigueldoscampos.ItemChoiceType.Cnpj : nfse_saomigueldoscampos.ItemChoiceType.Cpf;
            dest.Prestador.CpfCnpj.Item = orig.ConsultarNfseRpsEnvio.Prestador.CpfCnpj.Item;
            dest.Prestador.InscricaoMunicipal = orig.ConsultarNfseRpsEnvio.Prestador.InscricaoMunicipal;

            dest.IdentificacaoRps = new nfse_saomigueldoscampos.tcIdentificacaoRps();
            dest.IdentificacaoRps.Numero = orig.ConsultarNfseRpsEnvio.IdentificacaoRps.Numero;
            dest.IdentificacaoRps.Serie = orig.ConsultarNfseRpsEnvio.IdentificacaoRps.Serie;
            dest.IdentificacaoRps.Tipo = orig.ConsultarNfseRpsEnvio.IdentificacaoRps.Tipo;

            return dest;
        }

        /// <summary>
        /// Unlike the two list converters, this one sets no Nfse version. An Item of any other type
        /// leaves dest.Item null.
        /// </summary>
        public nfsetipos.ConsultarNfseRpsResposta ConverteConsultarNfseRpsResposta(nfse_saomigueldoscampos.ConsultarNfseRpsResposta orig)
        {
            nfsetipos.ConsultarNfseRpsResposta dest = new nfsetipos.ConsultarNfseRpsResposta();

            if (orig.Item.GetType() == typeof(nfse_saomigueldoscampos.ListaMensagemRetorno))
            {
                dest.Item = new nfsetipos.ListaMensagemRetorno();

                ConverteListaMensagemRetorno((nfse_saomigueldoscampos.ListaMensagemRetorno)orig.Item,
                                             (nfsetipos.ListaMensagemRetorno)dest.Item);
            }
            else if (orig.Item.GetType() == typeof(nfse_saomigueldoscampos.tcCompNfse))
            {
                nfsetipos.tcCompNfse compNfse = new nfsetipos.tcCompNfse();
                compNfse.Nfse = new nfsetipos.tcNfse();

                compNfse.Nfse.InfNfse = new nfsetipos.tcInfNfse();

                var origInfNfse = ((nfse_saomigueldoscampos.tcCompNfse)orig.Item).Nfse.InfNfse;
                var destInfNfse = compNfse.Nfse.InfNfse;

                ConverteNfse(origInfNfse, destInfNfse);

                dest.Item = compNfse;
            }


            return dest;
        }

        /// <summary>
        /// The range bounds and Pagina are copied unchanged, with no check that the start is at or
        /// below the end.
        /// </summary>
        public nfse_saomigueldoscampos.ConsultarNfseFaixaEnvio ConverteConsultarNfseEnvio(nfsetipos.BeltaroConsultarNfseEnvio orig)
        {
            nfse_saomigueldoscampos.ConsultarNfseFaixaEnvio dest = new nfse_saomigueldoscampos.ConsultarNfseFaixaEnvio();

            dest.Prestador = new nfse_saomigueldoscampos.tcIdentificacaoPrestador();
            dest.Prestador.CpfCnpj = new nfse_saomigueldoscampos.tcCpfCnpj();
            dest.Prestador.CpfCnpj.ItemElementName = orig.ConsultarNfseFaixaEnvio.Prestador.CpfCnpj.ItemElementName == nfsetipos.ItemChoiceType.Cnpj ? nfse_saomigueldoscampos.ItemChoiceType.Cnpj : nfse_saomigueldoscampos.ItemChoiceType.Cpf;
            dest.Prestador.CpfCnpj.Item = orig.ConsultarNfseFaixaEnvio.Prestador.CpfCnpj.Item;
            dest.Prestador.InscricaoMunicipal = orig.ConsultarNfseFaixaEnvio.Prestador.InscricaoMunicipal;

            dest.Faixa = new nfse_saomigueldoscampos.ConsultarNfseFaixaEnvioFaixa();
            dest.Faixa.NumeroNfseInicial = orig.ConsultarNfseFaixaEnvio.Faixa.NumeroNfseInicial;
            dest.Faixa.NumeroNfseFinal = orig.ConsultarNfseFaixaEnvio.Faixa.NumeroNfseFinal;

            dest.Pagina = orig.ConsultarNfseFaixaEnvio.Pagina;

            return dest;
        }

        public nfsetipos.ConsultarNfseFaixaResposta ConverteConsultarNfseResposta(nfse_saomigueldoscampos.ConsultarNfseFaixaResposta orig)
        {
            nfsetipos.ConsultarNfseFaixaResposta dest = new nfsetipos.ConsultarNfseFaixaResposta();

            if (orig.Item.GetType() == typeof(nfse_saomigueldoscampos.ListaMensagemRetorno))
            {
                dest.Item = new nfsetipos.ListaMensagemRetorno();

                ConverteListaMensagemRetorno((nfse_saomigueldoscampos.ListaMensagemRetorno)orig.Item,
                                             (nfsetipos.ListaMensagemRetorno)dest.Item);
            }
            // As in the batch converter, only the first CompNfse is kept, and the version is fixed
            // at "2.00".
            if (orig.Item.GetType() == typeof(nfse_saomigueldoscampos.ConsultarNfseFaixaRespostaListaNfse))
            {
                dest.Item = new nfsetipos.ConsultarNfseFaixaRespostaListaNfse();

                var lista = new nfsetipos.tcCompNfse[1];
                lista[0] = new nfsetipos.tcCompNfse();


                var origLista = (nfse_saomigueldoscampos.ConsultarNfseFaixaRespostaListaNfse)orig.Item;

                lista[0].Nfse = new nfsetipos.tcNfse();
                lista[0].Nfse.versao = "2.00";
                lista[0].Nfse.InfNfse = new nfsetipos.tcInfNfse();

                var origInfNfse = origLista.CompNfse[0].Nfse.InfNfse;
                var destInfNfse = lista[0].Nfse.InfNfse;

                ConverteNfse(origInfNfse, destInfNfse);

                ((nfsetipos.ConsultarNfseFaixaRespostaListaNfse)dest.Item).CompNfse = lista;
            }



            return dest;
        }

        /// <summary>
        /// Copies the cancellation request. CodigoCancelamentoSpecified is forced to true, so the
        /// code is always serialized, even when the source left its flag false.
        /// </summary>
        public nfse_saomigueldoscampos.CancelarNfseEnvio ConverteCancelarNfseEnvio(nfsetipos.BeltaroCancelarNfseEnvio orig)
        {
            nfse_saomigueldoscampos.CancelarNfseEnvio dest = new nfse_saomigueldoscampos.CancelarNfseEnvio();

            dest.Pedido = new nfse_saomigueldoscampos.tcPedidoCancelamento();
            dest.Pedido.InfPedidoCancelamento = new nfse_saomigueldoscampos.tcInfPedidoCancelamento();
            dest.Pedido.InfPedidoCancelamento.Id = orig.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.Id;

            dest.Pedido.InfPedidoCancelamento.IdentificacaoNfse = new nfse_saomigueldoscampos.tcIdentificacaoNfse();
            dest.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CpfCnpj = new nfse_saomigueldoscampos.tcCpfCnpj();
            dest.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CpfCnpj.ItemElementName = orig.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CpfCnpj.ItemElementName == nfsetipos.ItemChoiceType.Cnpj ? nfse_saomigueldoscampos.ItemChoiceType.Cnpj : nfse_saomigueldoscampos.ItemChoiceType.Cpf;
            dest.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CpfCnpj.Item = orig.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CpfCnpj.Item;
            dest.Pedido.InfPedidoCancelamento.IdentificacaoNfse.InscricaoMunicipal = orig.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.IdentificacaoNfse.InscricaoMunicipal;
            dest.Pedido.InfPedidoCancelamento.IdentificacaoNfse.Numero = orig.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.IdentificacaoNfse.Numero;
            dest.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CodigoMunicipio = orig.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CodigoMunicipio;

            dest.Pedido.InfPedidoCancelamento.CodigoCancelamento = orig.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.CodigoCancelamento;
            dest.Pedido.InfPedidoCancelamento.CodigoCancelamentoSpecified = true;
            return dest;
        }

        /// <summary>
        /// A null or empty source list returns early and leaves dest.MensagemRetorno untouched,
        /// which is null for a freshly created dest. Otherwise Codigo, Mensagem and Correcao are
        /// copied one to one.
        /// </summary>
        private void ConverteListaMensagemRetorno(nfse_saomigueldoscampos.ListaMensagemRetorno orig,
                                           nfsetipos.ListaMensagemRetorno dest)
        {
            if (orig.MensagemRetorno == null || orig.MensagemRetorno.Length == 0)
                return;

            dest.MensagemRetorno = new nfsetipos.tcMensagemRetorno[orig.MensagemRetorno.Length];
            for (int i = 0; i < orig.MensagemRetorno.Length; i++)
            {
                dest.MensagemRetorno[i] = new nfsetipos.tcMensagemRetorno();
                dest.MensagemRetorno[i].Codigo = orig.MensagemRetorno[i].Codigo;
                dest.MensagemRetorno[i].Mensagem = orig.MensagemRetorno[i].Mensagem;
                dest.MensagemRetorno[i].Correcao = orig.MensagemRetorno[i].Correcao;
            }
        }

        /// <summary>
        /// Like the plain list converter, but each message also carries its RPS identification.
        /// That identification must be non-null in the source, or a NullReferenceException follows.
        /// Correcao is not copied here.
        /// </summary>
        private void ConverteListaMensagemRetornoLote(nfse_saomigueldoscampos.ListaMensagemRetornoLote orig,
                                           nfsetipos.ListaMensagemRetornoLote dest)
        {
            if (orig.MensagemRetorno == null || orig.MensagemRetorno.Length == 0)
                return;

            dest.MensagemRetorno = new nfsetipos.tcMensagemRetornoLote[orig.MensagemRetorno.Length];
            for (int i = 0; i < orig.MensagemRetorno.Length; i++)
            {
                dest.MensagemRetorno[i] = new nfsetipos.tcMensagemRetornoLote();
                dest.MensagemRetorno[i].IdentificacaoRps = new nfsetipos.tcIdentificacaoRps();
                dest.MensagemRetorno[i].IdentificacaoRps.Numero = orig.MensagemRetorno[i].IdentificacaoRps.Numero;
                dest.MensagemRetorno[i].IdentificacaoRps.Serie = orig.MensagemRetorno[i].IdentificacaoRps.Serie;
                dest.MensagemRetorno[i].IdentificacaoRps.Tipo = orig.MensagemRetorno[i].IdentificacaoRps.Tipo;
                dest.MensagemRetorno[i].Codigo = orig.MensagemRetorno[i].Codigo;
                dest.MensagemRetorno[i].Mensagem = orig.MensagemRetorno[i].Mensagem;

            }
        }

        /// <summary>
        /// Copies the fields that the plug-in's own replies carry: number, verification code, issue
        /// date, and the RPS identification, date and status with the competence.
        /// </summary>
        private void ConverteNfse(nfse_saomigueldoscampos.tcInfNfse nfseOrig, nfsetipos.tcInfNfse nfseDest)
        {
            nfseDest.Numero = nfseOrig.Numero;
            nfseDest.CodigoVerificacao = nfseOrig.CodigoVerificacao;
            nfseDest.DataEmissao = nfseOrig.DataEmissao;

            // The source's DeclaracaoPrestacaoServico, its InfDeclaracaoPrestacaoServico and the
            // Rps must all be non-null, or this step throws.
            var origInf = nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico;
            nfseDest.DeclaracaoPrestacaoServico = new nfsetipos.tcDeclaracaoPrestacaoServico();
            nfseDest.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico = new nfsetipos.tcInfDeclaracaoPrestacaoServico();
            var destInf = nfseDest.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico;

            destInf.Rps = new nfsetipos.tcInfRps();
            destInf.Rps.IdentificacaoRps = new nfsetipos.tcIdentificacaoRps();
            destInf.Rps.IdentificacaoRps.Numero = origInf.Rps.IdentificacaoRps.Numero;
            destInf.Rps.IdentificacaoRps.Serie = origInf.Rps.IdentificacaoRps.Serie;
            destInf.Rps.IdentificacaoRps.Tipo = origInf.Rps.IdentificacaoRps.Tipo;
            destInf.Rps.DataEmissao = origInf.Rps.DataEmissao;
            destInf.Rps.Status = origInf.Rps.Status;
            destInf.Competencia = origInf.Competencia;
        }


        /// <summary>
        /// Both sides are resolved with GetFullPath against the current directory, and the
        /// comparison ignores case. The trailing separator on the base keeps a sibling such as
        /// lotes2 from passing. With working directory /app, "lotes/1/1.45.A" resolves to
        /// /app/lotes/1/1.45.A and passes, while "lotes2/x" resolves to /app/lotes2/x and throws.
        /// The path is returned as given, still relative.
        /// </summary>
        private static string CaminhoNoLote(string caminho)
        {
            string base_lotes = Path.GetFullPath("lotes") + Path.DirectorySeparatorChar;
            string completo = Path.GetFullPath(caminho);
            if (!completo.StartsWith(base_lotes, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("Caminho de arquivo inválido: " + caminho);
            return caminho;
        }

        /// <summary>
        /// Posts one multipart form to url and returns the body text without looking at the HTTP
        /// status, so an error page comes back like any other reply. Exceptions raised while the
        /// request is built or executed are caught and returned as text starting with "ERRO
        /// Transmite(): " followed by ex.ToString().
        /// </summary>
        private string Transmite(string url, string nome_arquivo, string usuario, string senha)
        {
            string retorno_nota = "";

            // ServicePointManager settings are process-wide. Every later request made through it
            // in the same process also skips Expect: 100-continue and is limited to TLS 1.2.
            System.Net.ServicePointManager.Expect100Continue = false;
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

            try
            {
                var client = new RestSharp.RestClient(url);

                var request = new RestSharp.RestRequest(Method.POST);
                // Multipart form data is forced, so login and senha travel as form parts next to
                // the file rather than in the query string.
                request.AlwaysMultipartFormData = true;
                request.AddParameter("login", usuario);

                request.AddParameter("senha", senha);

                // The file is read from disk for the request, so it must exist when Execute runs.
                // It goes out as the part named "arquivo" with a UTF-8 XML content type.
                request.AddFile("arquivo", nome_arquivo, "text/xml; charset=utf-8");

                IRestResponse response = client.Execute(request);

                retorno_nota = response.Content;

            }
            catch (Exception ex)
            {
                retorno_nota = "ERRO Transmite(): " + ex.ToString();
            }

            return retorno_nota;
        }

        /// <summary>
        /// Upper-cases the input and compares it with each of the 27 listed codes in turn. Any
        /// other text, such as "sp " with a trailing space or a full state name, returns DF. A null
        /// input throws NullReferenceException at the first ToUpper.
        /// </summary>
        public nfse_saomigueldoscampos.tsUf SelecionaUF(string estado)
        {
            if (estado.ToUpper().Equals("AC"))
                return nfse_saomigueldoscampos.tsUf.AC;
            else if (estado.ToUpper().Equals("AL"))
                return nfse_saomigueldoscampos.tsUf.AL;
            else if (estado.ToUpper().Equals("AM"))
                return nfse_saomigueldoscampos.tsUf.AM;
            else if (estado.ToUpper().Equals("AP"))
                return nfse_saomigueldoscampos.tsUf.AP;
            else if (estado.ToUpper().Equals("BA"))
                return nfse_saomigueldoscampos.tsUf.BA;
            else if (estado.ToUpper().Equals("CE"))
                return nfse_saomigueldoscampos.tsUf.CE;
            else if (estado.ToUpper().Equals("DF"))
                return nfse_saomigueldoscampos.tsUf.DF;
            else if (estado.ToUpper().Equals("ES"))
                return nfse_saomigueldoscampos.tsUf.ES;
            else if (estado.ToUpper().Equals("GO"))
                return nfse_saomigueldoscampos.tsUf.GO;
            else if (estado.ToUpper().Equals("MA"))
                return nfse_saomigueldoscampos.tsUf.MA;
            else if (estado.ToUpper().Equals("MG"))
                return nfse_saomigueldoscampos.tsUf.MG;
            else if (estado.ToUpper().Equals("MS"))
                return nfse_saomigueldoscampos.tsUf.MS;
            else if (estado.ToUpper().Equals("MT"))
                return nfse_saomigueldoscampos.tsUf.MT;
            else if (estado.ToUpper().Equals("PA"))
                return nfse_saomigueldoscampos.tsUf.PA;
            else if (estado.ToUpper().Equals("PB"))
                return nfse_saomigueldoscampos.tsUf.PB;
            else if (estado.ToUpper().Equals("PE"))
                return nfse_saomigueldoscampos.tsUf.PE;
            else if (estado.ToUpper().Equals("PI"))
                return nfse_saomigueldoscampos.tsUf.PI;
            else if (estado.ToUpper().Equals("PR"))
                return nfse_saomigueldoscampos.tsUf.PR;
            else if (estado.ToUpper().Equals("RJ"))
                return nfse_saomigueldoscampos.tsUf.RJ;
            else if (estado.ToUpper().Equals("RN"))
                return nfse_saomigueldoscampos.tsUf.RN;
            else if (estado.ToUpper().Equals("RO"))
                return nfse_saomigueldoscampos.tsUf.RO;
            else if (estado.ToUpper().Equals("RR"))
                return nfse_saomigueldoscampos.tsUf.RR;
            else if (estado.ToUpper().Equals("RS"))
                return nfse_saomigueldoscampos.tsUf.RS;
            else if (estado.ToUpper().Equals("SC"))
                return nfse_saomigueldoscampos.tsUf.SC;
            else if (estado.ToUpper().Equals("SE"))
                return nfse_saomigueldoscampos.tsUf.SE;
            else if (estado.ToUpper().Equals("SP"))
                return nfse_saomigueldoscampos.tsUf.SP;
            else if (estado.ToUpper().Equals("TO"))
                return nfse_saomigueldoscampos.tsUf.TO;
            else
                return nfse_saomigueldoscampos.tsUf.DF;
        }

        /// <summary>
        /// Accepts a code as "NN.NN" or as four characters without a dot. Other shapes, such as
        /// "14.1" or "401", and codes with no case here, such as "03.01" or "17.07", all reach the
        /// default. A null item throws at Contains.
        /// </summary>
        public nfse_saomigueldoscampos.tsItemListaServico RetornaItemListaServico(string item)
        {


            // A dot is inserted after the first two characters: "1401" becomes "14.01" and then
            // maps to Item1401. The length test keeps both Substring calls in range.
            if (!item.Contains(".") && item.Length == 4)
            {
                item = item.Substring(0, 2) + "." + item.Substring(item.Length - 2, 2);
            }
            switch (item)
            {
                case "01.01": return nfse_saomigueldoscampos.tsItemListaServico.Item0101;
                case "01.02": return nfse_saomigueldoscampos.tsItemListaServico.Item0102;
                case "01.03": return nfse_saomigueldoscampos.tsItemListaServico.Item0103;
                case "01.04": return nfse_saomigueldoscampos.tsItemListaServico.Item0104;
                case "01.05": return nfse_saomigueldoscampos.tsItemListaServico.Item0105;
                case "01.06": return nfse_saomigueldoscampos.tsItemListaServico.Item0106;
                case "01.07": return nfse_saomigueldoscampos.tsItemListaServico.Item0107;
                case "01.08": return nfse_saomigueldoscampos.tsItemListaServico.Item0108;
                case "02.01": return nfse_saomigueldoscampos.tsItemListaServico.Item0201;
                case "03.02": return nfse_saomigueldoscampos.tsItemListaServico.Item0302;
                case "03.03": return nfse_saomigueldoscampos.tsItemListaServico.Item0303;
                case "03.04": return nfse_saomigueldoscampos.tsItemListaServico.Item0304;
                case "03.05": return nfse_saomigueldoscampos.tsItemListaServico.Item0305;
                case "04.01": return nfse_saomigueldoscampos.tsItemListaServico.Item0401;
                case "04.02": return nfse_saomigueldoscampos.tsItemListaServico.Item0402;
                case "04.03": return nfse_saomigueldoscampos.tsItemListaServico.Item0403;
                case "04.04": return nfse_saomigueldoscampos.tsItemListaServico.Item0404;
                case "04.05": return nfse_saomigueldoscampos.tsItemListaServico.Item0405;
                case "04.06": return nfse_saomigueldoscampos.tsItemListaServico.Item0406;
                case "04.07": return nfse_saomigueldoscampos.tsItemListaServico.Item0407;
                case "04.08": return nfse_saomigueldoscampos.tsItemListaServico.Item0408;
                case "04.09": return nfse_saomigueldoscampos.tsItemListaServico.Item0409;
                case "04.10": return nfse_saomigueldoscampos.tsItemListaServico.Item0410;
                case "04.11": return nfse_saomigueldoscampos.tsItemListaServico.Item0411;
                case "04.12": return nfse_saomigueldoscampos.tsItemListaServico.Item0412;
                case "04.13": return nfse_saomigueldoscampos.tsItemListaServico.Item0413;
                case "04.14": return nfse_saomigueldoscampos.tsItemListaServico.Item0414;
                case "04.15": return nfse_saomigueldoscampos.tsItemListaServico.Item0415;
                case "04.16": return nfse_saomigueldoscampos.tsItemListaServico.Item0416;
                case "04.17": return nfse_saomigueldoscampos.tsItemListaServico.Item0417;
                case "04.18": return nfse_saomigueldoscampos.tsItemListaServico.Item0418;
                case "04.19": return nfse_saomigueldoscampos.tsItemListaServico.Item0419;
                case "04.20": return nfse_saomigueldoscampos.tsItemListaServico.Item0420;
                case "04.21": return nfse_saomigueldoscampos.tsItemListaServico.Item0421;
                case "04.22": return nfse_saomigueldoscampos.tsItemListaServico.Item0422;
                case "04.23": return nfse_saomigueldoscampos.tsItemListaServico.Item0423;
                case "05.01": return nfse_saomigueldoscampos.tsItemListaServico.Item0501;
                case "05.02": return nfse_saomigueldoscampos.tsItemListaServico.Item0502;
                case "05.03": return nfse_saomigueldoscampos.tsItemListaServico.Item0503;
                case "05.04": return nfse_saomigueldoscampos.tsItemListaServico.Item0504;
                case "05.05": return nfse_saomigueldoscampos.tsItemListaServico.Item0505;
                case "05.06": return nfse_saomigueldoscampos.tsItemListaServico.Item0506;
                case "05.07": return nfse_saomigueldoscampos.tsItemListaServico.Item0507;
                case "05.08": return nfse_saomigueldoscampos.tsItemListaServico.Item0508;
                case "05.09": return nfse_saomigueldoscampos.tsItemListaServico.Item0509;
                case "06.01": return nfse_saomigueldoscampos.tsItemListaServico.Item0601;
                case "06.02": return nfse_saomigueldoscampos.tsItemListaServico.Item0602;
                case "06.03": return nfse_saomigueldoscampos.tsItemListaServico.Item0603;
                case "06.04": return nfse_saomigueldoscampos.tsItemListaServico.Item0604;
                case "06.05": return nfse_saomigueldoscampos.tsItemListaServico.Item0605;
                case "07.01": return nfse_saomigueldoscampos.tsItemListaServico.Item0701;
                case "07.02": return nfse_saomigueldoscampos.tsItemListaServico.Item0702;
                case "07.03": return nfse_saomigueldoscampos.tsItemListaServico.Item0703;
                case "07.04": return nfse_saomigueldoscampos.tsItemListaServico.Item0704;
                case "07.05": return nfse_saomigueldoscampos.tsItemListaServico.Item0705;
                case "07.06": return nfse_saomigueldoscampos.tsItemListaServico.Item0706;
                case "07.07": return nfse_saomigueldoscampos.tsItemListaServico.Item0707;
                case "07.08": return nfse_saomigueldoscampos.tsItemListaServico.Item0708;
                case "07.09": return nfse_saomigueldoscampos.tsItemListaServico.Item0709;
                case "07.10": return nfse_saomigueldoscampos.tsItemListaServico.Item0710;
                case "07.11": return nfse_saomigueldoscampos.tsItemListaServico.Item0711;
                case "07.12": return nfse_saomigueldoscampos.tsItemListaServico.Item0712;
                case "07.13": return nfse_saomigueldoscampos.tsItemListaServico.Item0713;
                case "07.16": return nfse_saomigueldoscampos.tsItemListaServico.Item0716;
                case "07.17": return nfse_saomigueldoscampos.tsItemListaServico.Item0717;
                case "07.18": return nfse_saomigueldoscampos.tsItemListaServico.Item0718;
                case "07.19": return nfse_saomigueldoscampos.tsItemListaServico.Item0719;
                case "07.20": return nfse_saomigueldoscampos.tsItemListaServico.Item0720;
                case "07.21": return nfse_saomigueldoscampos.tsItemListaServico.Item0721;
                case "07.22": return nfse_saomigueldoscampos.tsItemListaServico.Item0722;
                case "08.01": return nfse_saomigueldoscampos.tsItemListaServico.Item0801;
                case "08.02": return nfse_saomigueldoscampos.tsItemListaServico.Item0802;
                case "09.01": return nfse_saomigueldoscampos.tsItemListaServico.Item0901;
                case "09.02": return nfse_saomigueldoscampos.tsItemListaServico.Item0902;
                case "09.03": return nfse_saomigueldoscampos.tsItemListaServico.Item0903;
                case "10.01": return nfse_saomigueldoscampos.tsItemListaServico.Item1001;
                case "10.02": return nfse_saomigueldoscampos.tsItemListaServico.Item1002;
                case "10.03": return nfse_saomigueldoscampos.tsItemListaServico.Item1003;
                case "10.04": return nfse_saomigueldoscampos.tsItemListaServico.Item1004;
                case "10.05": return nfse_saomigueldoscampos.tsItemListaServico.Item1005;
                case "10.06": return nfse_saomigueldoscampos.tsItemListaServico.Item1006;
                case "10.07": return nfse_saomigueldoscampos.tsItemListaServico.Item1007;
                case "10.08": return nfse_saomigueldoscampos.tsItemListaServico.Item1008;
                case "10.09": return nfse_saomigueldoscampos.tsItemListaServico.Item1009;
                case "10.10": return nfse_saomigueldoscampos.tsItemListaServico.Item1010;
                case "11.01": return nfse_saomigueldoscampos.tsItemListaServico.Item1101;
                case "11.02": return nfse_saomigueldoscampos.tsItemListaServico.Item1102;
                case "11.03": return nfse_saomigueldoscampos.tsItemListaServico.Item1103;
                case "11.04": return nfse_saomigueldoscampos.tsItemListaServico.Item1104;
                case "12.01": return nfse_saomigueldoscampos.tsItemListaServico.Item1201;
                case "12.02": return nfse_saomigueldoscampos.tsItemListaServico.Item1202;
                case "12.03": return nfse_saomigueldoscampos.tsItemListaServico.Item1203;
                case "12.04": return nfse_saomigueldoscampos.tsItemListaServico.Item1204;
                case "12.05": return nfse_saomigueldoscampos.tsItemListaServico.Item1205;
                case "12.06": return nfse_saomigueldoscampos.tsItemListaServico.Item1206;
                case "12.07": return nfse_saomigueldoscampos.tsItemListaServico.Item1207;
                case "12.08": return nfse_saomigueldoscampos.tsItemListaServico.Item1208;
                case "12.09": return nfse_saomigueldoscampos.tsItemListaServico.Item1209;
                case "12.10": return nfse_saomigueldoscampos.tsItemListaServico.Item1210;
                case "12.11": return nfse_saomigueldoscampos.tsItemListaServico.Item1211;
                case "12.12": return nfse_saomigueldoscampos.tsItemListaServico.Item1212;
                case "12.13": return nfse_saomigueldoscampos.tsItemListaServico.Item1213;
                case "12.14": return nfse_saomigueldoscampos.tsItemListaServico.Item1214;
                case "12.15": return nfse_saomigueldoscampos.tsItemListaServico.Item1215;
                case "12.16": return nfse_saomigueldoscampos.tsItemListaServico.Item1216;
                case "12.17": return nfse_saomigueldoscampos.tsItemListaServico.Item1217;
                case "13.02": return nfse_saomigueldoscampos.tsItemListaServico.Item1302;
                case "13.03": return nfse_saomigueldoscampos.tsItemListaServico.Item1303;
                case "13.04": return nfse_saomigueldoscampos.tsItemListaServico.Item1304;
                case "13.05": return nfse_saomigueldoscampos.tsItemListaServico.Item1305;
                case "14.01": return nfse_saomigueldoscampos.tsItemListaServico.Item1401;
                case "14.02": return nfse_saomigueldoscampos.tsItemListaServico.Item1402;
                case "14.03": return nfse_saomigueldoscampos.tsItemListaServico.Item1403;
                case "14.04": return nfse_saomigueldoscampos.tsItemListaServico.Item1404;
                case "14.05": return nfse_saomigueldoscampos.tsItemListaServico.Item1405;
                case "14.06": return nfse_saomigueldoscampos.tsItemListaServico.Item1406;
                case "14.07": return nfse_saomigueldoscampos.tsItemListaServico.Item1407;
                case "14.08": return nfse_saomigueldoscampos.tsItemListaServico.Item1408;
                case "14.09": return nfse_saomigueldoscampos.tsItemListaServico.Item1409;
                case "14.10": return nfse_saomigueldoscampos.tsItemListaServico.Item1410;
                case "14.11": return nfse_saomigueldoscampos.tsItemListaServico.Item1411;
                case "14.12": return nfse_saomigueldoscampos.tsItemListaServico.Item1412;
                case "14.13": return nfse_saomigueldoscampos.tsItemListaServico.Item1413;
                case "15.01": return nfse_saomigueldoscampos.tsItemListaServico.Item1501;
                case "15.02": return nfse_saomigueldoscampos.tsItemListaServico.Item1502;
                case "15.03": return nfse_saomigueldoscampos.tsItemListaServico.Item1503;
                case "15.04": return nfse_saomigueldoscampos.tsItemListaServico.Item1504;
                case "15.05": return nfse_saomigueldoscampos.tsItemListaServico.Item1505;
                case "15.06": return nfse_saomigueldoscampos.tsItemListaServico.Item1506;
                case "15.07": return nfse_saomigueldoscampos.tsItemListaServico.Item1507;
                case "15.08": return nfse_saomigueldoscampos.tsItemListaServico.Item1508;
                case "15.09": return nfse_saomigueldoscampos.tsItemListaServico.Item1509;
                case "15.10": return nfse_saomigueldoscampos.tsItemListaServico.Item1510;
                case "15.11": return nfse_saomigueldoscampos.tsItemListaServico.Item1511;
                case "15.12": return nfse_saomigueldoscampos.tsItemListaServico.Item1512;
                case "15.13": return nfse_saomigueldoscampos.tsItemListaServico.Item1513;
                case "15.14": return nfse_saomigueldoscampos.tsItemListaServico.Item1514;
                case "15.15": return nfse_saomigueldoscampos.tsItemListaServico.Item1515;
                case "15.16": return nfse_saomigueldoscampos.tsItemListaServico.Item1516;
                case "15.17": return nfse_saomigueldoscampos.tsItemListaServico.Item1517;
                case "15.18": return nfse_saomigueldoscampos.tsItemListaServico.Item1518;
                case "16.01": return nfse_saomigueldoscampos.tsItemListaServico.Item1601;
                case "17.01": return nfse_saomigueldoscampos.tsItemListaServico.Item1701;
                case "17.02": return nfse_saomigueldoscampos.tsItemListaServico.Item1702;
                case "17.03": return nfse_saomigueldoscampos.tsItemListaServico.Item1703;
                case "17.04": return nfse_saomigueldoscampos.tsItemListaServico.Item1704;
                case "17.05": return nfse_saomigueldoscampos.tsItemListaServico.Item1705;
                case "17.06": return nfse_saomigueldoscampos.tsItemListaServico.Item1706;
                case "17.08": return nfse_saomigueldoscampos.tsItemListaServico.Item1708;
                case "17.09": return nfse_saomigueldoscampos.tsItemListaServico.Item1709;
                case "17.10": return nfse_saomigueldoscampos.tsItemListaServico.Item1710;
                case "17.11": return nfse_saomigueldoscampos.tsItemListaServico.Item1711;
                case "17.12": return nfse_saomigueldoscampos.tsItemListaServico.Item1712;
                case "17.13": return nfse_saomigueldoscampos.tsItemListaServico.Item1713;
                case "17.14": return nfse_saomigueldoscampos.tsItemListaServico.Item1714;
                case "17.15": return nfse_saomigueldoscampos.tsItemListaServico.Item1715;
                case "17.16": return nfse_saomigueldoscampos.tsItemListaServico.Item1716;
                case "17.17": return nfse_saomigueldoscampos.tsItemListaServico.Item1717;
                case "17.18": return nfse_saomigueldoscampos.tsItemListaServico.Item1718;
                case "17.19": return nfse_saomigueldoscampos.tsItemListaServico.Item1719;
                case "17.20": return nfse_saomigueldoscampos.tsItemListaServico.Item1720;
                case "17.21": return nfse_saomigueldoscampos.tsItemListaServico.Item1721;
                case "17.22": return nfse_saomigueldoscampos.tsItemListaServico.Item1722;
                case "17.23": return nfse_saomigueldoscampos.tsItemListaServico.Item1723;
                case "17.24": return nfse_saomigueldoscampos.tsItemListaServico.Item1724;
                case "18.01": return nfse_saomigueldoscampos.tsItemListaServico.Item1801;
                case "19.01": return nfse_saomigueldoscampos.tsItemListaServico.Item1901;
                case "20.01": return nfse_saomigueldoscampos.tsItemListaServico.Item2001;
                case "20.02": return nfse_saomigueldoscampos.tsItemListaServico.Item2002;
                case "20.03": return nfse_saomigueldoscampos.tsItemListaServico.Item2003;
                case "21.01": return nfse_saomigueldoscampos.tsItemListaServico.Item2101;
                case "22.01": return nfse_saomigueldoscampos.tsItemListaServico.Item2201;
                case "23.01": return nfse_saomigueldoscampos.tsItemListaServico.Item2301;
                case "24.01": return nfse_saomigueldoscampos.tsItemListaServico.Item2401;
                case "25.01": return nfse_saomigueldoscampos.tsItemListaServico.Item2501;
                case "25.02": return nfse_saomigueldoscampos.tsItemListaServico.Item2502;
                case "25.03": return nfse_saomigueldoscampos.tsItemListaServico.Item2503;
                case "25.04": return nfse_saomigueldoscampos.tsItemListaServico.Item2504;
                case "26.01": return nfse_saomigueldoscampos.tsItemListaServico.Item2601;
                case "27.01": return nfse_saomigueldoscampos.tsItemListaServico.Item2701;
                case "28.01": return nfse_saomigueldoscampos.tsItemListaServico.Item2801;
                case "29.01": return nfse_saomigueldoscampos.tsItemListaServico.Item2901;
                case "30.01": return nfse_saomigueldoscampos.tsItemListaServico.Item3001;
                case "31.01": return nfse_saomigueldoscampos.tsItemListaServico.Item3101;
                case "32.01": return nfse_saomigueldoscampos.tsItemListaServico.Item3201;
                case "33.01": return nfse_saomigueldoscampos.tsItemListaServico.Item3301;
                case "34.01": return nfse_saomigueldoscampos.tsItemListaServico.Item3401;
                case "35.01": return nfse_saomigueldoscampos.tsItemListaServico.Item3501;
                case "36.01": return nfse_saomigueldoscampos.tsItemListaServico.Item3601;
                case "37.01": return nfse_saomigueldoscampos.tsItemListaServico.Item3701;
                case "38.01": return nfse_saomigueldoscampos.tsItemListaServico.Item3801;
                case "39.01": return nfse_saomigueldoscampos.tsItemListaServico.Item3901;
                case "40.01": return nfse_saomigueldoscampos.tsItemListaServico.Item4001;
                // The fallback means an RPS with an unrecognised code is still sent, as Item0101,
                // and nothing is logged about the substitution.
                default: return nfse_saomigueldoscampos.tsItemListaServico.Item0101;
            }
        }




    }
}
